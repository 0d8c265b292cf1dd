using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Zenmetor.Localization;
using Zenmetor.UnityBuildSystem;

/// <summary>
/// The game's shared helpers: configs (XML read from Assets/Configs/XML, or the copy the content update downloaded),
/// currencies, analytics ids kept in PlayerPrefs, hierarchy searches, layers, visibility, ragdolls and aiming angles.
/// </summary>
public static class Utils
{
	private const string CONFIGS_FOLDER = "Assets/Configs/XML/";
	private const string PREFABS_FOLDER = "Prefabs/";

	private const string HARD_CURRENCY = "hard";
	private const string SOFT_CURRENCY = "soft";
	private const string GEMS_CURRENCY = "gems";
	private const string ENERGY = "energy";

	private const string SINK_GUID_KEY = "SinkGUID.";
	private const string CVA_OFFER_GUID_KEY = "CVAOfferGUID.";

	private static readonly Dictionary<string, XmlSerializer> _serializers = new Dictionary<string, XmlSerializer>();

	private static ConsumablesConfig _consumablesConfig;

	#region Configs

	/// <summary>
	/// Reads the XML config at path ("Assets/Configs/XML/Name.xml", from the project's folder), preferring the copy
	/// the content update downloaded (TemporaryCachePath/{buildTag}_{file name}). A missing or broken file gives default(T).
	/// </summary>
	public static T DeserializeObject<T>(string path)
	{
		string downloaded = DownloadedConfigPath(path);
		if (File.Exists(downloaded))
		{
			try
			{
				return ReadXml<T>(downloaded);
			}
			catch (Exception e)
			{
				Debug.LogWarning("Utils: the downloaded config " + downloaded + " can't be read, the local one is used: " + e.Message);
			}
		}

		string local = LocalConfigPath(path);
		if (!File.Exists(local))
		{
			Debug.LogError("Utils: no config " + path);
			return default(T);
		}
		try
		{
			return ReadXml<T>(local);
		}
		catch (Exception e)
		{
			Debug.LogError("Utils: can't read config " + path + ": " + (e.InnerException != null ? e.InnerException.Message : e.Message));
			return default(T);
		}
	}

	public static T DeserializeObjectFromConfigs<T>(string fileName)
	{
		return DeserializeObject<T>(CONFIGS_FOLDER + fileName);
	}

	/// <summary>
	/// The XML document at path: a project path ("Assets/Configs/XML/X.xml") or one under Assets/Configs/XML ("Sounds/Sounds.xml").
	/// </summary>
	public static XmlDocument LoadXMLConfig(string path)
	{
		string file = DownloadedConfigPath(path);
		if (!File.Exists(file))
		{
			file = LocalConfigPath(path);
		}
		if (!File.Exists(file))
		{
			Debug.LogError("Utils: no config " + path);
			return null;
		}
		try
		{
			XmlDocument document = new XmlDocument();
			document.Load(file);
			return document;
		}
		catch (Exception e)
		{
			Debug.LogError("Utils: can't read config " + path + ": " + e.Message);
			return null;
		}
	}

	private static string LocalConfigPath(string path)
	{
		string normalized = path.Replace('\\', '/');
		if (!normalized.StartsWith("Assets/"))
		{
			normalized = CONFIGS_FOLDER + normalized;
		}
		return Path.Combine(Path.GetDirectoryName(Application.dataPath), normalized);
	}

	private static string DownloadedConfigPath(string path)
	{
		return Path.Combine(StorageManager.TemporaryCachePath, BuildInfo.buildTag + "_" + Path.GetFileName(path));
	}

	// XmlSerializer can't map a nullable field to an attribute: such fields are ignored by the serializer and set from
	// its UnknownAttribute event. The document's root element may also be named otherwise than the class.
	private static T ReadXml<T>(string file)
	{
		using (XmlReader reader = XmlReader.Create(file))
		{
			reader.MoveToContent();
			XmlSerializer serializer = GetSerializer(typeof(T), null);
			if (!serializer.CanDeserialize(reader))
			{
				serializer = GetSerializer(typeof(T), reader.LocalName);
			}
			return (T)serializer.Deserialize(reader);
		}
	}

	private static XmlSerializer GetSerializer(Type type, string rootName)
	{
		string key = type.AssemblyQualifiedName + "/" + rootName;
		XmlSerializer serializer;
		if (!_serializers.TryGetValue(key, out serializer))
		{
			XmlAttributeOverrides overrides = new XmlAttributeOverrides();
			IgnoreNullableAttributes(type, overrides, new HashSet<Type>());
			XmlRootAttribute root = rootName != null ? new XmlRootAttribute(rootName) : null;
			serializer = new XmlSerializer(type, overrides, new Type[0], root, null);
			serializer.UnknownAttribute += SetNullableAttribute;
			_serializers[key] = serializer;
		}
		return serializer;
	}

	private static void IgnoreNullableAttributes(Type type, XmlAttributeOverrides overrides, HashSet<Type> visited)
	{
		if (type == null || type.IsPrimitive || type == typeof(string) || type == typeof(object) || !visited.Add(type))
		{
			return;
		}
		if (type.IsArray)
		{
			IgnoreNullableAttributes(type.GetElementType(), overrides, visited);
			return;
		}
		if (type.IsGenericType)
		{
			foreach (Type argument in type.GetGenericArguments())
			{
				IgnoreNullableAttributes(argument, overrides, visited);
			}
		}
		IgnoreNullableAttributes(type.BaseType, overrides, visited);
		foreach (XmlIncludeAttribute include in type.GetCustomAttributes(typeof(XmlIncludeAttribute), false))
		{
			IgnoreNullableAttributes(include.Type, overrides, visited);
		}

		const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
		foreach (MemberInfo member in type.GetMembers(flags))
		{
			Type memberType = member is FieldInfo ? ((FieldInfo)member).FieldType : member is PropertyInfo ? ((PropertyInfo)member).PropertyType : null;
			if (memberType == null || member.IsDefined(typeof(XmlIgnoreAttribute), false))
			{
				continue;
			}
			if (member.IsDefined(typeof(XmlAttributeAttribute), false) && Nullable.GetUnderlyingType(memberType) != null)
			{
				overrides.Add(type, member.Name, new XmlAttributes { XmlIgnore = true });
				continue;
			}
			IgnoreNullableAttributes(memberType, overrides, visited);
			foreach (XmlElementAttribute element in member.GetCustomAttributes(typeof(XmlElementAttribute), false))
			{
				IgnoreNullableAttributes(element.Type, overrides, visited);
			}
			foreach (XmlArrayItemAttribute item in member.GetCustomAttributes(typeof(XmlArrayItemAttribute), false))
			{
				IgnoreNullableAttributes(item.Type, overrides, visited);
			}
		}
	}

	private static void SetNullableAttribute(object sender, XmlAttributeEventArgs e)
	{
		object target = e.ObjectBeingDeserialized;
		if (target == null)
		{
			return;
		}
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				XmlAttributeAttribute attribute = (XmlAttributeAttribute)Attribute.GetCustomAttribute(member, typeof(XmlAttributeAttribute));
				if (attribute == null || (string.IsNullOrEmpty(attribute.AttributeName) ? member.Name : attribute.AttributeName) != e.Attr.LocalName)
				{
					continue;
				}
				FieldInfo field = member as FieldInfo;
				PropertyInfo property = member as PropertyInfo;
				Type valueType = Nullable.GetUnderlyingType(field != null ? field.FieldType : property.PropertyType);
				if (valueType == null)
				{
					return;
				}
				object value = ParseXmlValue(e.Attr.Value, valueType);
				if (field != null)
				{
					field.SetValue(target, value);
				}
				else if (property.CanWrite)
				{
					property.SetValue(target, value, null);
				}
				return;
			}
		}
	}

	private static object ParseXmlValue(string text, Type type)
	{
		if (type.IsEnum)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				XmlEnumAttribute xmlEnum = (XmlEnumAttribute)Attribute.GetCustomAttribute(field, typeof(XmlEnumAttribute));
				if ((xmlEnum != null ? xmlEnum.Name : field.Name) == text)
				{
					return field.GetValue(null);
				}
			}
			return Enum.Parse(type, text, true);
		}
		if (type == typeof(bool))
		{
			return XmlConvert.ToBoolean(text.ToLowerInvariant());
		}
		if (type == typeof(DateTime))
		{
			return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
		}
		if (type == typeof(TimeSpan))
		{
			return XmlConvert.ToTimeSpan(text);
		}
		if (type == typeof(float))
		{
			return XmlConvert.ToSingle(text);
		}
		if (type == typeof(double))
		{
			return XmlConvert.ToDouble(text);
		}
		return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	#endregion

	#region Currencies

	public static string HardCurrencyName()
	{
		return HARD_CURRENCY;
	}

	public static string SoftCurrencyName()
	{
		return SOFT_CURRENCY;
	}

	public static string GemsCurrencyName()
	{
		return GEMS_CURRENCY;
	}

	public static bool IsHardCurrency(string currency)
	{
		return string.Equals(currency, HARD_CURRENCY, StringComparison.OrdinalIgnoreCase);
	}

	public static bool IsSoftCurrency(string currency)
	{
		return string.Equals(currency, SOFT_CURRENCY, StringComparison.OrdinalIgnoreCase);
	}

	public static bool IsGemsCurrency(string currency)
	{
		return string.Equals(currency, GEMS_CURRENCY, StringComparison.OrdinalIgnoreCase);
	}

	public static bool IsEnergy(string rewardId)
	{
		return string.Equals(rewardId, ENERGY, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// The currency as analytics names it: HC, SC, TC (the third currency, gems).
	/// </summary>
	public static string GetCurrencyAnalyticsName(string currency)
	{
		if (IsHardCurrency(currency))
		{
			return "HC";
		}
		if (IsSoftCurrency(currency))
		{
			return "SC";
		}
		if (IsGemsCurrency(currency))
		{
			return "TC";
		}
		return string.IsNullOrEmpty(currency) ? string.Empty : currency.ToUpperInvariant();
	}

	#endregion

	#region Analytics ids and PlayerPrefs

	public static string GetStringPlayerPrefValue(string key)
	{
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public static void SetStringPlayerPrefValue(string key, string value)
	{
		PlayerPrefs.SetString(key, value ?? string.Empty);
		PlayerPrefs.Save();
	}

	public static string GetRandomGUID()
	{
		return Guid.NewGuid().ToString();
	}

	/// <summary>
	/// A new id for the purchase ("sink") of itemId; SetSinkGUID ties it to the items the purchase gives.
	/// </summary>
	public static string CreateSinkGUID(string itemId)
	{
		return GetRandomGUID();
	}

	public static void SetSinkGUID(string itemId, string guid)
	{
		SetStringPlayerPrefValue(SINK_GUID_KEY + itemId, guid);
	}

	public static string GetSinkGUID(string itemId)
	{
		return GetStringPlayerPrefValue(SINK_GUID_KEY + itemId);
	}

	public static void ResetSinkGUID(string itemId)
	{
		DeletePlayerPrefValue(SINK_GUID_KEY + itemId);
	}

	public static void SetCVAOfferGUID(string itemId, string guid)
	{
		SetStringPlayerPrefValue(CVA_OFFER_GUID_KEY + itemId, guid);
	}

	public static string GetCVAOfferGUID(string itemId)
	{
		return GetStringPlayerPrefValue(CVA_OFFER_GUID_KEY + itemId);
	}

	public static void ResetCVAOfferGUID(string itemId)
	{
		DeletePlayerPrefValue(CVA_OFFER_GUID_KEY + itemId);
	}

	private static void DeletePlayerPrefValue(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.DeleteKey(key);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// An analytics name or parameter as the services take it: letters, digits, '_', '-' and '.', at most 32 characters.
	/// </summary>
	public static string FixParam(string param)
	{
		if (string.IsNullOrEmpty(param))
		{
			return param;
		}
		StringBuilder fixedParam = new StringBuilder(param.Length);
		foreach (char c in param)
		{
			fixedParam.Append(char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.' ? c : '_');
		}
		return fixedParam.Length > 32 ? fixedParam.ToString(0, 32) : fixedParam.ToString();
	}

	public static bool IsNetworkReachable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Whether a mission is loaded: its scene holds the LevelRoot (looked up by name, so that these helpers build
	/// without the mission classes).
	/// </summary>
	public static bool IsInMission()
	{
		Type levelRoot = typeof(Utils).Assembly.GetType("LevelRoot");
		return levelRoot != null && UnityEngine.Object.FindObjectOfType(levelRoot) != null;
	}

	public static float ConvertBytesToMegabytes(long bytes)
	{
		return bytes / 1024f / 1024f;
	}

	#endregion

	#region Text

	/// <summary>
	/// The localized text of id (or of text when id is null) with its {tags} filled, in order, by the {values} that
	/// text carries (MissionTextGenerator turns "Kill {number} {name_plural}" into "Kill {5} {snipers}").
	/// </summary>
	public static string GetLocalFormatString(string text)
	{
		return GetLocalFormatString(text, null);
	}

	public static string GetLocalFormatString(string text, string id)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		string format = Strings.GetString(string.IsNullOrEmpty(id) ? text : id);
		if (string.IsNullOrEmpty(format))
		{
			format = text;
		}

		List<string> values = new List<string>();
		for (int start = text.IndexOf('{'); start >= 0; start = text.IndexOf('{', start + 1))
		{
			int end = text.IndexOf('}', start + 1);
			if (end < 0)
			{
				break;
			}
			values.Add(text.Substring(start + 1, end - start - 1));
		}
		if (values.Count == 0)
		{
			return format;
		}

		StringBuilder result = new StringBuilder(format.Length);
		int index = 0;
		int position = 0;
		for (int start = format.IndexOf('{'); start >= 0; start = format.IndexOf('{', position))
		{
			int end = format.IndexOf('}', start + 1);
			if (end < 0)
			{
				break;
			}
			string tag = format.Substring(start + 1, end - start - 1);
			result.Append(format, position, start - position);
			if (index < values.Count && values[index] != tag)
			{
				result.Append(values[index]);
			}
			else
			{
				result.Append(format, start, end - start + 1);
			}
			index++;
			position = end + 1;
		}
		result.Append(format, position, format.Length - position);
		return result.ToString();
	}

	/// <summary>
	/// text without NGUI colour codes ("[ff0000]", "[-]").
	/// </summary>
	public static string RemoveColors(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		StringBuilder result = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '[')
			{
				if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
				{
					i += 2;
					continue;
				}
				if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6))
				{
					i += 7;
					continue;
				}
			}
			result.Append(text[i]);
		}
		return result.ToString();
	}

	private static bool IsHex(string text, int start, int length)
	{
		for (int i = start; i < start + length; i++)
		{
			if (!Uri.IsHexDigit(text[i]))
			{
				return false;
			}
		}
		return true;
	}

	#endregion

	#region Lists

	/// <summary>
	/// The element at idx; past the end, or for a negative idx, the last one.
	/// </summary>
	public static T GetElementByIdx<T>(T[] array, int idx)
	{
		if (array == null || array.Length == 0)
		{
			return default(T);
		}
		return idx < 0 || idx >= array.Length ? array[array.Length - 1] : array[idx];
	}

	/// <summary>
	/// Adds new elements until list has size ones; removes the ones past size only if canShrink.
	/// </summary>
	public static void ResizeList<T>(List<T> list, int size) where T : new()
	{
		ResizeList(list, size, true);
	}

	public static void ResizeList<T>(List<T> list, int size, bool canShrink) where T : new()
	{
		while (list.Count < size)
		{
			list.Add(new T());
		}
		if (canShrink && list.Count > size)
		{
			list.RemoveRange(size, list.Count - size);
		}
	}

	/// <summary>
	/// Copies the public fields and properties of source onto the same-named ones of target, except those named in
	/// exceptions; with skipNulls, null values (an unset nullable or reference) are not copied.
	/// </summary>
	public static void OverrideObject(object source, object target, bool skipNulls, List<string> exceptions)
	{
		if (source == null || target == null)
		{
			return;
		}
		const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
		Type targetType = target.GetType();
		foreach (FieldInfo field in source.GetType().GetFields(flags))
		{
			if (exceptions == null || !exceptions.Contains(field.Name))
			{
				OverrideMember(field.Name, field.GetValue(source), target, targetType, skipNulls);
			}
		}
		foreach (PropertyInfo property in source.GetType().GetProperties(flags))
		{
			if (property.CanRead && property.GetIndexParameters().Length == 0 && (exceptions == null || !exceptions.Contains(property.Name)))
			{
				OverrideMember(property.Name, property.GetValue(source, null), target, targetType, skipNulls);
			}
		}
	}

	private static void OverrideMember(string name, object value, object target, Type targetType, bool skipNulls)
	{
		if (value == null && skipNulls)
		{
			return;
		}
		FieldInfo field = targetType.GetField(name, BindingFlags.Public | BindingFlags.Instance);
		if (field != null && !field.IsInitOnly && IsAssignable(field.FieldType, value))
		{
			field.SetValue(target, value);
			return;
		}
		PropertyInfo property = targetType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0 && IsAssignable(property.PropertyType, value))
		{
			property.SetValue(target, value, null);
		}
	}

	private static bool IsAssignable(Type type, object value)
	{
		if (value == null)
		{
			return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
		}
		return type.IsInstanceOfType(value) || Nullable.GetUnderlyingType(type) == value.GetType();
	}

	#endregion

	#region Hierarchy

	/// <summary>
	/// The first transform named name in parent's hierarchy (parent included), searched depth first; inactive
	/// objects are searched only with includeInactive.
	/// </summary>
	public static Transform FindTransform(Transform parent, string name)
	{
		return FindTransform(parent, name, false);
	}

	public static Transform FindTransform(Transform parent, string name, bool includeInactive)
	{
		if (parent == null || name == null)
		{
			return null;
		}
		if (parent.name == name)
		{
			return parent;
		}
		return FindTransformRecursive(parent, name, includeInactive);
	}

	/// <summary>
	/// The first transform named name among parent's descendants, searched depth first.
	/// </summary>
	public static Transform FindTransformRecursive(Transform parent, string name)
	{
		return FindTransformRecursive(parent, name, false);
	}

	public static Transform FindTransformRecursive(Transform parent, string name, bool includeInactive)
	{
		if (parent == null || name == null)
		{
			return null;
		}
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (!includeInactive && !child.gameObject.activeSelf)
			{
				continue;
			}
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindTransformRecursive(child, name, includeInactive);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static GameObject FindObject(GameObject parent, string name)
	{
		Transform found = parent != null ? FindTransform(parent.transform, name) : null;
		return found != null ? found.gameObject : null;
	}

	public static T FindComponent<T>(GameObject parent, string name) where T : Component
	{
		return FindComponent<T>(parent, name, false);
	}

	public static T FindComponent<T>(GameObject parent, string name, bool includeInactive) where T : Component
	{
		return parent != null ? FindComponent<T>(parent.transform, name, includeInactive) : null;
	}

	public static T FindComponent<T>(Component parent, string name) where T : Component
	{
		return FindComponent<T>(parent, name, false);
	}

	public static T FindComponent<T>(Component parent, string name, bool includeInactive) where T : Component
	{
		Transform found = parent != null ? FindTransform(parent.transform, name, includeInactive) : null;
		return found != null ? found.GetComponent<T>() : null;
	}

	public static void DestroyChildren(Component parent)
	{
		if (parent == null)
		{
			return;
		}
		Transform transform = parent.transform;
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Destroys the objects under parent that carry a T.
	/// </summary>
	public static void DestroyChildren<T>(Component parent) where T : Component
	{
		if (parent == null)
		{
			return;
		}
		foreach (T component in parent.GetComponentsInChildren<T>(true))
		{
			if (component.gameObject != parent.gameObject)
			{
				UnityEngine.Object.Destroy(component.gameObject);
			}
		}
	}

	/// <summary>
	/// Poses dst's hierarchy as src's: each transform of dst takes the world pose of the same-named one of src.
	/// </summary>
	public static void CopyTransformsRecurse(Transform src, Transform dst)
	{
		dst.position = src.position;
		dst.rotation = src.rotation;
		foreach (Transform child in dst)
		{
			Transform source = src.Find(child.name);
			if (source != null)
			{
				CopyTransformsRecurse(source, child);
			}
		}
	}

	/// <summary>
	/// The centre of the bounds of the renderers in go's hierarchy; false if it has none.
	/// </summary>
	public static bool HierarchyCenter(GameObject go, ref Vector3 center)
	{
		if (go == null)
		{
			return false;
		}
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		if (renderers.Length == 0)
		{
			return false;
		}
		Bounds bounds = renderers[0].bounds;
		for (int i = 1; i < renderers.Length; i++)
		{
			bounds.Encapsulate(renderers[i].bounds);
		}
		center = bounds.center;
		return true;
	}

	/// <summary>
	/// Makes the instance of T: the prefab named after T (Assets/Resources/Prefabs/T.prefab) if there is one, else a
	/// new object holding a T. Nothing is made while an instance exists.
	/// </summary>
	public static T Helper_InstantiateIfNotPresent<T>() where T : SingletonMonoBehaviour<T>
	{
		if (SingletonMonoBehaviour<T>.Exists)
		{
			return SingletonMonoBehaviour<T>.Instance;
		}
		T present = UnityEngine.Object.FindObjectOfType<T>();
		if (present != null)
		{
			return present;
		}

		string name = typeof(T).Name;
		GameObject go = Resources.Load<GameObject>(PREFABS_FOLDER + name) != null
			? ResourcesManager.LoadAndInstantiateAsset<GameObject>("Assets/Resources/" + PREFABS_FOLDER + name + ".prefab")
			: null;
		if (go == null)
		{
			go = new GameObject(name);
		}
		go.name = name;
		T instance = go.GetComponent<T>();
		return instance != null ? instance : go.AddComponent<T>();
	}

	#endregion

	#region Layers, visibility, colliders, ragdolls

	public static void ChangeLayersRecursively(Transform root, int layer)
	{
		if (root == null)
		{
			return;
		}
		root.gameObject.layer = layer;
		foreach (Transform child in root)
		{
			ChangeLayersRecursively(child, layer);
		}
	}

	/// <summary>
	/// Puts the objects of go's hierarchy that render something on layer.
	/// </summary>
	public static void SetLayerToRenderers(GameObject go, int layer)
	{
		if (go == null)
		{
			return;
		}
		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
		{
			renderer.gameObject.layer = layer;
		}
	}

	public static void SetVisibilityForGameObject(GameObject go, bool visible)
	{
		if (go == null)
		{
			return;
		}
		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
		{
			renderer.enabled = visible;
		}
	}

	public static void SetEnableGameObjectColliders(GameObject go, bool enable)
	{
		if (go == null)
		{
			return;
		}
		foreach (Collider collider in go.GetComponentsInChildren<Collider>(true))
		{
			collider.enabled = enable;
		}
	}

	/// <summary>
	/// Switches the rigid bodies of root's hierarchy to physics (enable) or back to animation, with their colliders;
	/// bodies under an object carrying one of the excluded component types stay as they are.
	/// </summary>
	public static void EnableRagdoll(Transform root, bool enable, Type[] excluded)
	{
		if (root == null)
		{
			return;
		}
		foreach (Rigidbody body in root.GetComponentsInChildren<Rigidbody>(true))
		{
			if (IsUnderComponentOf(body.transform, root, excluded))
			{
				continue;
			}
			body.isKinematic = !enable;
			Collider collider = body.GetComponent<Collider>();
			if (collider != null)
			{
				collider.enabled = enable;
			}
		}
	}

	private static bool IsUnderComponentOf(Transform transform, Transform root, Type[] types)
	{
		if (types == null)
		{
			return false;
		}
		for (Transform t = transform; t != null; t = t == root ? null : t.parent)
		{
			foreach (Type type in types)
			{
				if (t.GetComponent(type) != null)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Sends OnHit(hitDescriptor) up from the colliders, once for each hit object (its RootResponder's root object).
	/// </summary>
	public static void DeliverOnHitMessage(Collider[] colliders, object hitDescriptor)
	{
		if (colliders == null)
		{
			return;
		}
		List<GameObject> hitObjects = new List<GameObject>();
		foreach (Collider collider in colliders)
		{
			if (collider == null)
			{
				continue;
			}
			RootResponder responder = collider.GetComponent<RootResponder>();
			if (responder == null)
			{
				responder = collider.GetComponentInParent<RootResponder>();
			}
			GameObject hitObject = responder != null && responder.RootObject != null ? responder.RootObject : collider.gameObject;
			if (hitObjects.Contains(hitObject))
			{
				continue;
			}
			hitObjects.Add(hitObject);
			collider.transform.SendMessageUpwards("OnHit", hitDescriptor, SendMessageOptions.DontRequireReceiver);
		}
	}

	#endregion

	#region Rays, cameras, curves

	/// <summary>
	/// The hit nearest to origin, ignoring hits nearer than minDistance.
	/// </summary>
	public static bool ClosestRayCastHit(Vector3 origin, RaycastHit[] hits, bool drawLine, out RaycastHit closest)
	{
		return ClosestRayCastHit(origin, hits, drawLine, out closest, 0f);
	}

	public static bool ClosestRayCastHit(Vector3 origin, RaycastHit[] hits, bool drawLine, out RaycastHit closest, float minDistance)
	{
		closest = new RaycastHit();
		bool found = false;
		float best = float.MaxValue;
		float minSqrDistance = minDistance * minDistance;
		if (hits != null)
		{
			foreach (RaycastHit hit in hits)
			{
				float sqrDistance = (hit.point - origin).sqrMagnitude;
				if (hit.collider == null || sqrDistance < minSqrDistance || sqrDistance >= best)
				{
					continue;
				}
				best = sqrDistance;
				closest = hit;
				found = true;
			}
		}
		if (found && drawLine)
		{
			Debug.DrawLine(origin, closest.point, Color.red);
		}
		return found;
	}

	/// <summary>
	/// The hit whose object (its transform's position) is nearest to origin.
	/// </summary>
	public static bool ClosestToTargetRayCastHit(Vector3 origin, RaycastHit[] hits, bool drawLine, out RaycastHit closest)
	{
		closest = new RaycastHit();
		bool found = false;
		float best = float.MaxValue;
		if (hits != null)
		{
			foreach (RaycastHit hit in hits)
			{
				if (hit.collider == null)
				{
					continue;
				}
				float sqrDistance = (hit.collider.transform.position - origin).sqrMagnitude;
				if (sqrDistance < best)
				{
					best = sqrDistance;
					closest = hit;
					found = true;
				}
			}
		}
		if (found && drawLine)
		{
			Debug.DrawLine(origin, closest.point, Color.green);
		}
		return found;
	}

	/// <summary>
	/// Whether point would be in camera's view (its field of view, aspect and clip planes) from position and rotation.
	/// </summary>
	public static bool PointVisibleInCamera(Vector3 point, Camera camera, Vector3 position, Quaternion rotation)
	{
		if (camera == null)
		{
			return false;
		}
		Vector3 local = Quaternion.Inverse(rotation) * (point - position);
		if (local.z < camera.nearClipPlane || local.z > camera.farClipPlane)
		{
			return false;
		}
		float halfHeight = local.z * (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		return Mathf.Abs(local.y) <= halfHeight && Mathf.Abs(local.x) <= halfHeight * camera.aspect;
	}

	public static float CurveLength(Vector3[] points)
	{
		float length = 0f;
		if (points != null)
		{
			for (int i = 1; i < points.Length; i++)
			{
				length += Vector3.Distance(points[i - 1], points[i]);
			}
		}
		return length;
	}

	/// <summary>
	/// Turns t (world angles: x vertical, y horizontal) by the deltas, kept within the limits.
	/// </summary>
	public static void ApplyClampedRotationAngles(Transform t, float deltaHorizontal, float deltaVertical,
		float minHorizontal, float minVertical, float maxHorizontal, float maxVertical)
	{
		Vector3 angles = t.eulerAngles;
		float horizontal = ClampAngle(angles.y + deltaHorizontal, minHorizontal, maxHorizontal);
		float vertical = ClampAngle(angles.x + deltaVertical, minVertical, maxVertical);
		t.eulerAngles = new Vector3(vertical, horizontal, angles.z);
	}

	/// <summary>
	/// Turns t to the middle of its limits.
	/// </summary>
	public static void SetCentralRotation(Transform t, float minHorizontal, float minVertical, float maxHorizontal, float maxVertical)
	{
		Vector3 angles = t.eulerAngles;
		t.eulerAngles = new Vector3(MiddleAngle(minVertical, maxVertical), MiddleAngle(minHorizontal, maxHorizontal), angles.z);
	}

	// A limit may be given in another turn than the other (a lower limit of 314 is -46): the limits are the arc
	// that goes up from min to max.
	private static float ArcSpan(float min, float max)
	{
		return max - min >= 360f ? 360f : Mathf.Repeat(max - min, 360f);
	}

	private static float MiddleAngle(float min, float max)
	{
		return min + ArcSpan(min, max) * 0.5f;
	}

	// An angle outside the arc goes to its nearer end.
	private static float ClampAngle(float angle, float min, float max)
	{
		float span = ArcSpan(min, max);
		float offset = Mathf.Repeat(angle - min, 360f);
		if (span >= 360f || offset <= span)
		{
			return min + offset;
		}
		return offset - span < 360f - offset ? min + span : min;
	}

	#endregion

	#region Consumables

	/// <summary>
	/// The grenade's damage and radii, from the GRENADE item of the consumables config.
	/// </summary>
	public static PlayerGrenadeData FindPlayerGrenadeData()
	{
		ConData item = FindConsumable("GRENADE", c => c.grenadeDamage.HasValue);
		PlayerGrenadeData data = new PlayerGrenadeData();
		if (item != null)
		{
			data.Damage = item.grenadeDamage ?? 0f;
			data.DamageRadius = item.grenadeDamageRadius ?? 0f;
			data.TankDamage = item.grenadeTankDamage ?? 0f;
			data.TankDamageRadius = item.grenadeTankDamageRadius ?? 0f;
		}
		return data;
	}

	/// <summary>
	/// The health a medkit restores, from the MEDKIT item of the consumables config.
	/// </summary>
	public static PlayerMedkitData FindPlayerMedkitData()
	{
		ConData item = FindConsumable("MEDKIT", c => c.restoreHealthAmount.HasValue);
		PlayerMedkitData data = new PlayerMedkitData();
		if (item != null)
		{
			data.RestoreHealthAmount = item.restoreHealthAmount ?? 0f;
		}
		return data;
	}

	private static ConData FindConsumable(string consumable, Predicate<ConData> hasData)
	{
		if (_consumablesConfig == null)
		{
			_consumablesConfig = ConsumablesConfig.LoadInstance();
		}
		if (_consumablesConfig == null || _consumablesConfig.items == null)
		{
			return null;
		}
		ConData item = _consumablesConfig.items.Find(c => string.Equals(c.consumable, consumable, StringComparison.OrdinalIgnoreCase));
		if (item == null)
		{
			item = _consumablesConfig.items.Find(hasData);
		}
		if (item == null)
		{
			Debug.LogWarning("Utils: no " + consumable + " in the consumables config");
		}
		return item;
	}

	#endregion
}
