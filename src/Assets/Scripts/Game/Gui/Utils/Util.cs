using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small helpers for the UI and scene code: finding children and components by path or name, placing transforms,
/// layers, colours, strings, and doing something at most once in a while.
/// </summary>
public static class Util
{
	public enum RepositionType
	{
		Horizontal,
		Vertical
	}

	private const string CLONE_POSTFIX = "(Clone)";

	private static readonly Dictionary<string, float> _rareActionTimes = new Dictionary<string, float>();

	#region Components by path

	/// <summary>
	/// Sets component to the T on the child at path under parent; logs when there is none.
	/// </summary>
	public static void GetComponent<T>(Component parent, ref T component, string path) where T : Component
	{
		component = FindComponentInChilds<T>(parent, path);
		if (component == null)
		{
			UtilLog.I.Info(() => "no " + typeof(T).Name + " at " + path + " under " + (parent != null ? parent.name : "null"));
		}
	}

	public static void GetComponent<T>(UnityEngine.Object parent, out T component, string path) where T : Component
	{
		GameObject go = parent as GameObject;
		Component c = parent as Component;
		component = null;
		GetComponent(go != null ? go.transform : c, ref component, path);
	}

	/// <summary>
	/// Sets component to the T on the child at path under parent if there is one.
	/// </summary>
	public static bool TryGetComponent<T>(Component parent, ref T component, string path) where T : Component
	{
		T found = FindComponentInChilds<T>(parent, path);
		if (found != null)
		{
			component = found;
		}
		return found != null;
	}

	/// <summary>
	/// Sets label to the UILabel named labelName under the child at path.
	/// </summary>
	public static void GetUILabelComponent(Component parent, ref UILabel label, string path, string labelName)
	{
		Transform root = parent != null ? (string.IsNullOrEmpty(path) ? parent.transform : parent.transform.Find(path)) : null;
		Transform found = root != null ? FindInHierarchy(root, labelName) : null;
		label = found != null ? found.GetComponent<UILabel>() : null;
		if (label == null)
		{
			UtilLog.I.Info(() => "no UILabel " + labelName + " at " + path + " under " + (parent != null ? parent.name : "null"));
		}
	}

	public static T FindComponentInChilds<T>(Component parent, string path) where T : Component
	{
		if (parent == null)
		{
			return null;
		}
		Transform child = string.IsNullOrEmpty(path) ? parent.transform : parent.transform.Find(path);
		return child != null ? child.GetComponent<T>() : null;
	}

	public static T FindComponentInChilds<T>(GameObject parent, string path) where T : Component
	{
		return parent != null ? FindComponentInChilds<T>(parent.transform, path) : null;
	}

	/// <summary>
	/// The T on the first object named name in parent's hierarchy (inactive ones only with includeInactive).
	/// </summary>
	public static T FindComponent<T>(Component parent, string name, bool includeInactive) where T : Component
	{
		Transform found = parent != null ? FindInHierarchy(parent.transform, name, includeInactive) : null;
		return found != null ? found.GetComponent<T>() : null;
	}

	public static T GetOrAddComponent<T>(this GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		return component != null ? component : go.AddComponent<T>();
	}

	/// <summary>
	/// The nearest T on go or above it.
	/// </summary>
	public static T FindComponentUpwards<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T component = t.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// The nearest T above go (go itself not included).
	/// </summary>
	public static T FindComponentInParents<T>(GameObject go) where T : Component
	{
		return go != null && go.transform.parent != null ? FindComponentUpwards<T>(go.transform.parent.gameObject) : null;
	}

	#endregion

	#region Children

	/// <summary>
	/// The child at path under parent.
	/// </summary>
	public static GameObject FindChild(GameObject parent, string path)
	{
		return parent != null ? FindChild(parent.transform, path) : null;
	}

	public static GameObject FindChild(Component parent, string path)
	{
		Transform child = parent != null ? parent.transform.Find(path) : null;
		return child != null ? child.gameObject : null;
	}

	/// <summary>
	/// The direct child of parent named name.
	/// </summary>
	public static GameObject QuickFindChild(GameObject parent, string name)
	{
		if (parent == null)
		{
			return null;
		}
		foreach (Transform child in parent.transform)
		{
			if (child.name == name)
			{
				return child.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// The first object named name in parent's hierarchy, inactive ones included.
	/// </summary>
	public static GameObject FindChildInHierarchy(GameObject parent, string name)
	{
		return parent != null ? FindChildInHierarchy(parent.transform, name) : null;
	}

	public static GameObject FindChildInHierarchy(Component parent, string name)
	{
		Transform found = parent != null ? FindInHierarchy(parent.transform, name) : null;
		return found != null ? found.gameObject : null;
	}

	public static Transform FindTransform(Transform parent, string name)
	{
		return FindInHierarchy(parent, name);
	}

	private static Transform FindInHierarchy(Transform parent, string name)
	{
		return FindInHierarchy(parent, name, true);
	}

	// Depth first, parent included.
	private static Transform FindInHierarchy(Transform parent, string name, bool includeInactive)
	{
		if (parent == null)
		{
			return null;
		}
		if (parent.name == name)
		{
			return parent;
		}
		foreach (Transform child in parent)
		{
			if (!includeInactive && !child.gameObject.activeSelf)
			{
				continue;
			}
			Transform found = FindInHierarchy(child, name, includeInactive);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The first object in parent's hierarchy (parent included) that carries a T.
	/// </summary>
	public static GameObject FindChildWithComponent<T>(GameObject parent) where T : Component
	{
		T component = parent != null ? parent.GetComponentInChildren<T>(true) : null;
		return component != null ? component.gameObject : null;
	}

	public static GameObject FindChildWithComponent<T>(Component parent) where T : Component
	{
		return parent != null ? FindChildWithComponent<T>(parent.gameObject) : null;
	}

	/// <summary>
	/// The first object under parent, searched depth first, that match accepts.
	/// </summary>
	public static GameObject FindCustomChild(GameObject parent, Predicate<GameObject> match)
	{
		if (parent == null)
		{
			return null;
		}
		foreach (Transform child in parent.transform)
		{
			if (match(child.gameObject))
			{
				return child.gameObject;
			}
			GameObject found = FindCustomChild(child.gameObject, match);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static void DestroyChildsNow(Transform parent)
	{
		if (parent == null)
		{
			return;
		}
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.DestroyImmediate(parent.GetChild(i).gameObject);
		}
	}

	#endregion

	#region Creating and parenting

	/// <summary>
	/// An instance of the prefab at path, named as the prefab; null if there is no such prefab.
	/// </summary>
	public static GameObject CreateGameObject(string path)
	{
		GameObject prefab = ResourcesManager.Load<GameObject>(path);
		return prefab != null ? CreateGameObject(prefab) : null;
	}

	public static GameObject CreateGameObject(GameObject prefab)
	{
		if (prefab == null)
		{
			return null;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		RemoveClonePostfix(go);
		return go;
	}

	/// <summary>
	/// A copy of the prefab of that name (or, without one, a new object named name with the given components) with a T.
	/// </summary>
	public static T CreateGameObject<T>(string name, params Type[] components) where T : Component
	{
		GameObject go = CreateGameObject(name) ?? new GameObject(name, components);
		return go.GetOrAddComponent<T>();
	}

	public static void RemoveClonePostfix(GameObject go)
	{
		if (go != null && go.name.EndsWith(CLONE_POSTFIX))
		{
			go.name = go.name.Substring(0, go.name.Length - CLONE_POSTFIX.Length);
		}
	}

	/// <summary>
	/// Puts child under parent, keeping its place in the world.
	/// </summary>
	public static void AddChild(Transform parent, Transform child)
	{
		child.parent = parent;
	}

	public static void AddChildAndReset(Transform parent, Transform child)
	{
		SetParentAndReset(child, parent);
	}

	public static void SetParent(GameObject child, GameObject parent)
	{
		child.transform.parent = parent != null ? parent.transform : null;
	}

	/// <summary>
	/// Puts child under parent at its origin, unrotated and unscaled.
	/// </summary>
	public static void SetParentAndReset(this Transform child, Transform parent)
	{
		child.parent = parent;
		Reset(child);
	}

	#endregion

	#region Transforms

	// True for null and for a destroyed object.
	public static bool IsNullOrDestroyed(this UnityEngine.Object o)
	{
		return o == null;
	}

	public static void Reset(this Transform t)
	{
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	public static void SetLocal(Transform t, float x, float y, float z)
	{
		t.localPosition = new Vector3(x, y, z);
	}

	public static void SetLocalX(Transform t, float x)
	{
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(x, p.y, p.z);
	}

	public static void SetLocalY(Transform t, float y)
	{
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(p.x, y, p.z);
	}

	public static void SetLocalZ(Transform t, float z)
	{
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(p.x, p.y, z);
	}

	public static void SetScale(Transform t, float x, float y, float z)
	{
		t.localScale = new Vector3(x, y, z);
	}

	public static void SetScaleX(Transform t, float x)
	{
		Vector3 s = t.localScale;
		t.localScale = new Vector3(x, s.y, s.z);
	}

	public static void SetScaleY(Transform t, float y)
	{
		Vector3 s = t.localScale;
		t.localScale = new Vector3(s.x, y, s.z);
	}

	public static void SetAngle(Transform t, float x, float y, float z)
	{
		t.localEulerAngles = new Vector3(x, y, z);
	}

	/// <summary>
	/// Places target right of (Horizontal) or below (Vertical) the text of label, offset apart.
	/// </summary>
	public static void RepositionTransformFromLabel(RepositionType type, UILabel label, Transform target, float offset)
	{
		Transform labelTransform = label.cachedTransform;
		Vector2 size = Vector2.Scale(label.relativeSize, labelTransform.localScale);
		Vector2 pivot = label.pivotOffset;
		Vector3 position = target.localPosition;
		if (type == RepositionType.Horizontal)
		{
			position.x = labelTransform.localPosition.x + (pivot.x + 1f) * size.x + offset;
		}
		else
		{
			position.y = labelTransform.localPosition.y + (pivot.y - 1f) * size.y - offset;
		}
		target.localPosition = position;
	}

	public static Vector3 ZeroY(Vector3 v)
	{
		return new Vector3(v.x, 0f, v.z);
	}

	/// <summary>
	/// The vector from the point of segment a-b nearest to point, to point; isInside tells whether that nearest
	/// point lies between a and b.
	/// </summary>
	public static Vector3 DistanceToSegment(Vector3 point, Vector3 a, Vector3 b, out bool isInside)
	{
		Vector3 segment = b - a;
		float sqrLength = segment.sqrMagnitude;
		float t = sqrLength > 0f ? Vector3.Dot(point - a, segment) / sqrLength : 0f;
		isInside = t >= 0f && t <= 1f;
		return point - (a + segment * Mathf.Clamp01(t));
	}

	/// <summary>
	/// The corners of camera's near clip plane in the world: bottom left, top left, top right, bottom right.
	/// </summary>
	public static Vector3[] CameraNearClipPlaneCorners(Camera camera)
	{
		float near = camera.nearClipPlane;
		return new Vector3[]
		{
			camera.ViewportToWorldPoint(new Vector3(0f, 0f, near)),
			camera.ViewportToWorldPoint(new Vector3(0f, 1f, near)),
			camera.ViewportToWorldPoint(new Vector3(1f, 1f, near)),
			camera.ViewportToWorldPoint(new Vector3(1f, 0f, near))
		};
	}

	#endregion

	#region Layers and materials

	public static void SetLayer(GameObject go, int layer)
	{
		SetLayer(go, true, layer);
	}

	public static void SetLayer(GameObject go, bool recursive, int layer)
	{
		if (go == null)
		{
			return;
		}
		go.layer = layer;
		if (recursive)
		{
			foreach (Transform child in go.transform)
			{
				SetLayer(child.gameObject, true, layer);
			}
		}
	}

	/// <summary>
	/// Turns keyword on and otherKeyword off on material.
	/// </summary>
	public static void ToggleKeyword(Material material, string keyword, string otherKeyword)
	{
		if (material == null)
		{
			return;
		}
		material.DisableKeyword(otherKeyword);
		material.EnableKeyword(keyword);
	}

	public static Color ColorFromBytes(int r, int g, int b, int a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	/// <summary>
	/// The colour written "#rrggbb" or "#rrggbbaa" (the '#' may be left out).
	/// </summary>
	public static Color ColorFromHex(string hex)
	{
		string digits = hex != null ? hex.TrimStart('#') : string.Empty;
		if (digits.Length != 6 && digits.Length != 8)
		{
			return Color.white;
		}
		int r = int.Parse(digits.Substring(0, 2), NumberStyles.HexNumber);
		int g = int.Parse(digits.Substring(2, 2), NumberStyles.HexNumber);
		int b = int.Parse(digits.Substring(4, 2), NumberStyles.HexNumber);
		int a = digits.Length == 8 ? int.Parse(digits.Substring(6, 2), NumberStyles.HexNumber) : 255;
		return ColorFromBytes(r, g, b, a);
	}

	#endregion

	#region Values and strings

	public static bool InRange<T>(T value, T min, T max) where T : IComparable<T>
	{
		return value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
	}

	/// <summary>
	/// number with at least two digits ("05").
	/// </summary>
	public static string GetNumberWithZero(int number)
	{
		return number.ToString("00");
	}

	/// <summary>
	/// The parts of value between the separators, trimmed, empty ones left out.
	/// </summary>
	public static string[] Split(string value, params string[] separators)
	{
		if (string.IsNullOrEmpty(value))
		{
			return new string[0];
		}
		string[] parts = value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
		List<string> result = new List<string>(parts.Length);
		foreach (string part in parts)
		{
			string trimmed = part.Trim();
			if (trimmed.Length > 0)
			{
				result.Add(trimmed);
			}
		}
		return result.ToArray();
	}

	public static string WithoutPostfix(string value, string postfix)
	{
		if (value != null && !string.IsNullOrEmpty(postfix) && value.EndsWith(postfix))
		{
			return value.Substring(0, value.Length - postfix.Length);
		}
		return value;
	}

	/// <summary>
	/// The vector written "x, y, z" (missing parts are 0).
	/// </summary>
	public static Vector3 StringToVector(string value)
	{
		string[] parts = Split(value, ",", ";", " ");
		float[] xyz = new float[3];
		for (int i = 0; i < parts.Length && i < 3; i++)
		{
			xyz[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return new Vector3(xyz[0], xyz[1], xyz[2]);
	}

	public static HashSet<T> ToHashSet<T>(IEnumerable<T> items)
	{
		return items != null ? new HashSet<T>(items) : new HashSet<T>();
	}

	/// <summary>
	/// True at most once every interval seconds (1 by default) for owner's action key: the first call is true.
	/// </summary>
	public static bool DoRarely(object owner, string key)
	{
		return DoRarely(owner, key, 1f);
	}

	public static bool DoRarely(object owner, string key, float interval)
	{
		string id = (owner != null ? owner.GetType().Name + owner.GetHashCode() : string.Empty) + "/" + key;
		float now = Time.realtimeSinceStartup;
		float last;
		if (_rareActionTimes.TryGetValue(id, out last) && now - last < interval)
		{
			return false;
		}
		_rareActionTimes[id] = now;
		return true;
	}

	#endregion
}
