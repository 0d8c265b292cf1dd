/*
 * Holds shared drawing settings for the tree view (zoom, icon names, node materials, font colour)
 * behind a lazily found or created singleton. The shorter DrawText overloads fill in upper-centre
 * alignment and then the default font colour before passing to the full overload.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreeVisuals : MonoBehaviour
{
    private GUIStyle _fontStyle;
    private GUIContent _textContent;
    private static TreeVisuals _instance;

	public bool showExternals = true;
	public float zoom = 1f;
	/// <summary>
	/// The midpoint of grey and white, a light grey used when no colour is given.
	/// </summary>
	private Color fontColor = (Color.grey + Color.white)/2;
	public string[] nodeIconNames = new string[]{ "gun_75", "happy_75", "howitzer_75", "resentful_75", "soldiers_75", "Tank_75" };
	public List<Material> nodeMaterials = new List<Material>();
	public static string BLOCKING_SCENE_VEIW_NAME = "Blocking";

	public static TreeVisuals Instance
	{
		get
		{
			// The scene is searched first and a new GameObject is created only if none is found;
			// Unity's null check also treats a destroyed component as null, so a destroyed
			// instance gets replaced.
			if (_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType<TreeVisuals>();
				if (_instance == null)
				{
					_instance = TreeUtils.AddGameObjectWithComponent<TreeVisuals>("TreeVisuals", null);
				}
			}
			return _instance;
		}
	}

	public void DrawText(Vector3 pos, string text, float size)
	{
		DrawText(pos, text, size, TextAnchor.UpperCenter);
	}

    public void DrawText(Vector3 pos, string text, float size, TextAnchor alignment)
    {
		DrawText(pos, text, size, alignment, fontColor);
    }

    public void DrawText(Vector3 pos, string text, float size, TextAnchor alignment, Color color)
	{
    }


	public static void CenterCamera(MonoBehaviour beh, bool withFocusing)
	{
	}

}
