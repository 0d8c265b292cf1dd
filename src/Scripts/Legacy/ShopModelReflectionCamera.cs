/*
 * Inverts back-face culling only while the attached camera renders, also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShopModelReflectionCamera : MonoBehaviour
{
	void OnPreRender()
	{
		GL.SetRevertBackfacing(true);
	}

	void OnPostRender()
	{
		GL.SetRevertBackfacing(false);
	}
}
