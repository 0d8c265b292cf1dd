using UnityEngine;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Zenmetor.JSON;
using System.Linq;
using System.Reflection;
using System.Text;

/// <summary>
/// The Unity QualitySettings object has some limitations on how it works across 
/// editor and device within the constraints of our game. This holds the dictonary
/// that will override the unity values for each of the major buckets of hardware.
/// Exactly one class deriving from BaseQualitySettings is expected to provide the platform specific behaviour.
/// </summary>
public class BaseQualitySettings 
{
	private const int INDENT_SIZE = 4;
	
	public class Logger : LoggerSingleton<Logger>
	{
		public Logger() : base()
		{
			SetLoggerName("Package.DynamicQuality");
		}
	}

	#region Public Fields
	//These correspond to all of the QualitySettings values
	public static Dictionary<string, Dictionary<string, object>> configset = new Dictionary<string, Dictionary<string, object>>();
	#endregion Public Fields
	
	#region Private Fields
	private static Type _derivedType = null;
	private static object _derivedTypeInstance = null;
	#endregion Private Fields

	public BaseQualitySettings()
	{
		// The static strings are also reset here whenever the derived instance is constructed, so
		// they are empty rather than null.
		AndroidConfig = AndroidConfig ?? string.Empty;
		AppleConfig = AppleConfig ?? string.Empty;
	}
	
	#region Public Properties
	/// <summary>
	/// Gets or sets the Android quality settings configuration content.
	/// </summary>
	public static string AndroidConfig {
		get; 
		set;
	}

	/// <summary>
	/// Gets or sets the Apple quality settings configuration content.
	/// </summary>
	public static string AppleConfig {
		get; 
		set;
	}
	#endregion Public Properties

	#region Public Methods
	/// <summary>
	/// For Apple devices, calls checkConfigApple of the derived type if present; otherwise matches the pattern against the device model
	/// </summary>
	/// <param name="pattern">The target device quality</param>
	private static bool checkConfigApple(string pattern)
	{
		try
		{
			// Any failure falls through to the device model match: no single derived type, no
			// method of this name, or an exception thrown inside it.
			return (bool)GetDeriviedType().GetMethods().Where(t => t.Name.Equals("checkConfigApple")).First().Invoke(GetDeriviedTypeInstance(), new object[] { pattern });
		}
		catch
		{
			string androidQualitySetting = SystemInfo.deviceModel;

			// Both sides are lowercased, so the match ignores case. It is an unanchored regex
			// search, so the pattern only has to occur somewhere in the model name.
			bool ret = Regex.Match(androidQualitySetting.ToLower(), pattern.ToLower()).Success;
			return ret;
		}
	}
	
	/// <summary>
	/// For Android devices, the checkConfigAndroid will be called and return the quality settings for specific device
	/// </summary>
	/// <param name="pattern">The target device quality</param>
	private static bool checkConfigAndroid(string pattern)
	{
		string androidQualitySetting = AndroidQualitySettings.Quality.ToString();
		Debug.Log ("JR: Device Quality is " + androidQualitySetting);
		// This is a case-sensitive, unanchored regex match against the enum name.
		bool ret = Regex.Match(androidQualitySetting, pattern).Success;
		return ret;
	}
	/// <summary>
	/// Returns the anisotropic filtering mode.
	/// The anistropic filtering mode UnityEngine.AnistropicFiltering
	/// See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-anisotropicFiltering.html
	/// </summary>
	public static AnisotropicFiltering anisotropicFiltering
	{
		get { return QualitySettings.anisotropicFiltering; }
		set { QualitySettings.anisotropicFiltering = value;}
	}
		
	/// <summary>
	/// Returns the anti aliasing mode.
	/// The value must be 0 or 2 or 4 or 8 x anti aliasing
	/// See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-antiAliasing.html
	/// </summary>
	public static int antiAliasing
	{
		get { return QualitySettings.antiAliasing; }
		set { QualitySettings.antiAliasing = value; }
	}

	/// <summary>
	/// Returns the mode describing how animations blend with skinned meshes.
	/// The mode describing how animations blend with skinned meshes
	/// See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-blendWeights.html
	/// </summary>
	public static BlendWeights blendWeights
	{
		get { return QualitySettings.blendWeights; }
		set { QualitySettings.blendWeights = value; }
	}


	/// <summary>
	/// Returns the lodBias
	/// See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-lodBias.html
	/// </summary>
	public static float lodBias
	{
		get { return QualitySettings.lodBias; }
		set { QualitySettings.lodBias = value; }
	}

	/// <summary>
	/// Returns the number of pixels dropped before final image
	/// The number of pixels dropped before final image
	/// See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-masterTextureLimit.html
	/// </summary>
	public static int masterTextureLimit
	{
		get { return QualitySettings.masterTextureLimit; }
		set { QualitySettings.masterTextureLimit = value; }
	}
	

	/// <summary>
	/// Returns the maximum LOD level
	/// See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-maximumLODLevel.html
	/// </summary>
	public static int maximumLODLevel
	{
		get { return QualitySettings.maximumLODLevel; }
		set { QualitySettings.maximumLODLevel = value; }
	}

	/// <summary>
	/// Maximum number of frames queued up by graphics driver
	/// The number of frames
	/// See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-maxQueuedFrames.html
	/// </summary>
	public static int maxQueuedFrames
	{
		get { return QualitySettings.maxQueuedFrames; }
		set { QualitySettings.maxQueuedFrames = value; }
	}
		
	/// <summary>
	/// Sets a custom budget for the number of particle raycasts allowed each frame.
	/// The number of raycasts
	/// See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-particleRaycastBudget.html
	/// </summary>
	public static int particleRaycastBudget
	{
		get { return QualitySettings.particleRaycastBudget; }
		set { QualitySettings.particleRaycastBudget = value; }
	}

	/// <summary>
	/// Returns current pixel light count.
	/// The number of pixel lights 
	/// See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-pixelLightCount.html
	/// </summary>
	public static int pixelLightCount
	{
		get { return QualitySettings.pixelLightCount; }
		set { QualitySettings.pixelLightCount = value; }		
	}
		
	/// <summary>
	/// Number of cascades to use for directional light shadows.
	/// The number of cascades
	/// See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-shadowCascades.html
	/// </summary>
	public static int shadowCascades
	{
		get { return QualitySettings.shadowCascades; }
		set { QualitySettings.shadowCascades = value; }
	}

	/// <summary>
	/// The maximum distance at which shadows are visible.
	/// The distance in meters.
	/// See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-shadowDistance.html
	/// </summary>
	public static float shadowDistance
	{
		get { return QualitySettings.shadowDistance; }
		set { QualitySettings.shadowDistance = value; }
	}
	

	/// <summary>
	/// Gets the shadow projection.
	/// The shadow projection.
	///	See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-shadowProjection.html
	/// </summary>
	public static ShadowProjection shadowProjection
	{
		get { return QualitySettings.shadowProjection; }
		set { QualitySettings.shadowProjection = value; }
	}

	/// <summary>
	/// Soften the look of foliage when close by making the transition between the mesh and billboard foliage imposters less noticeable.
	/// true soft vegetation.
	/// See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings-softVegetation.html
	/// </summary>
	public static bool softVegetation
	{
		get { return QualitySettings.softVegetation; }
		set { QualitySettings.softVegetation = value; }
	}

	/// <summary>
	/// Gets the number of v syncs that should pass between each frame when rendering.
	/// The v sync count.
	///	See Also:
	///     http://docs.unity3d.com/Documentation/ScriptReference/QualitySettings.html
	/// </summary>
	public static int vSyncCount
	{
		get { return QualitySettings.vSyncCount; }
		set { QualitySettings.vSyncCount = value; }
	}
	#endregion Public Methods
	
	#region Private Methods
	private static void ExportPropertyies(Dictionary<string, object> dictionary, object obj) 
	{
		// GetProperties() returns public static properties as well as instance ones. The static
		// wrappers therefore snapshot the live Unity QualitySettings, whatever obj is.
		foreach (PropertyInfo p in obj.GetType().GetProperties()) 
		{
			dictionary[p.Name] = p.GetValue(obj, null);
		}
	}
	
	private static void ImportPropertyies(Dictionary<string, object> dictionary, object obj)
	{
		foreach (PropertyInfo p in obj.GetType().GetProperties()) 
		{
			try 
			{
				// Static properties write straight into Unity QualitySettings. Failures are
				// swallowed per property, so a missing key, a read-only property or a type
				// mismatch skips only that one property.
				p.SetValue(obj, dictionary[p.Name], null);
			} 
			catch 
			{
				
			}
		}
	}
	
	private static Type GetDeriviedType()
	{
		// The result is cached only once exactly one subclass is found; otherwise every call
		// rescans and throws again.
		if (_derivedType == null)
		{
			Type baseQualitySettingsType = typeof(BaseQualitySettings);
			// Only the assembly holding BaseQualitySettings is searched, so a subclass defined
			// elsewhere is not seen.
			Type[] types = Assembly.GetAssembly(baseQualitySettingsType).GetTypes();

			Type[] children = Array.FindAll (types, delegate (Type t) {
						return t.IsSubclassOf (baseQualitySettingsType);
			});
			if (children.Length == 1) {
				_derivedType = children [0];
			} else {
				throw new System.Exception("It is need the only one child from QualitySettingAbstractAdapter");
			}
		}
		return _derivedType;
	}
	
	private static object GetDeriviedTypeInstance()
	{
		if (_derivedTypeInstance == null)
		{
			// The derived type needs a public parameterless constructor. The single instance is
			// shared by every later call.
			_derivedTypeInstance = GetDeriviedType().GetConstructor(new Type[0]).Invoke(new object[0]);
		}
		return _derivedTypeInstance;
	}
	
	public static void SaveToDictionary(string key)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// The base instance is only a target for reflection. The derived instance is exported
		// second, so its values overwrite any keys with the same name.
		ExportPropertyies(dict, new BaseQualitySettings());
		ExportPropertyies(dict, GetDeriviedTypeInstance());
		configset[key] = dict;
	}
	
	public static bool LoadFromDictionary(string key)
	{
		if (configset.ContainsKey(key))
		{
			// Base properties are applied before derived ones, so a derived setter sees the Unity
			// values already in place.
			ImportPropertyies(configset[key], new BaseQualitySettings());
			ImportPropertyies(configset[key], GetDeriviedTypeInstance());
			return true;
		}
		// An unknown key leaves the current settings untouched.
		return false;
	}

	private static void ParseDictionary(Dictionary<string, string> inDic, Dictionary<string, object> outDic, object template)
	{
		foreach (PropertyInfo p in template.GetType().GetProperties())
		{
			if (inDic.ContainsKey(p.Name))
			{
				string str = inDic[p.Name];
				// The type is chosen by its short name, and only bool, int, float, string and enum
				// properties are written. Parse failures throw and abort ImportConfig.
				string typeName = p.PropertyType.Name;
				if (typeName.Equals(typeof(bool).Name))
				{
					outDic[p.Name] = bool.Parse(str);
				}
				else if (typeName.Equals(typeof(int).Name))
				{
					outDic[p.Name] = int.Parse(str);
				}
				else if (typeName.Equals(typeof(float).Name))
				{
					outDic[p.Name] = float.Parse(str);
				}
				else if (typeName.Equals(typeof(string).Name))
				{
					outDic[p.Name] = str;
				}
				else if (p.PropertyType.IsEnum)
				{
					outDic[p.Name] = Enum.Parse(p.PropertyType, str);
				}
			}
			else
			{
				// Properties absent from the input get a default: false, 0, empty string, or the
				// first declared enum name.
				string typeName = p.PropertyType.Name;
				if (typeName.Equals(typeof(bool).Name))
				{
					outDic[p.Name] = false;
				}
				else if (typeName.Equals(typeof(int).Name))
				{
					outDic[p.Name] = 0;
				}
				else if (typeName.Equals(typeof(float).Name))
				{
					outDic[p.Name] = 0;
				}
				else if (typeName.Equals(typeof(string).Name))
				{
					outDic[p.Name] = string.Empty;
				}
				else if (p.PropertyType.IsEnum)
				{
					outDic[p.Name] = Enum.Parse(p.PropertyType, Enum.GetNames(p.PropertyType)[0]);
				}
			}
		}
	}
	
	static public string FormatJson(string str)
	{
		// Empty "{}" and "[]" are escaped first so their brackets are skipped below and stay on
		// one line; they are restored on return.
		str = (str ?? string.Empty).Replace("{}", @"\{\}").Replace("[]", @"\[\]");

		// Each entry is {position, kind, spaces before, spaces after}; kind 1 breaks the line
		// after the character, -1 breaks before it, 0 leaves it inline.
		var indices = new List<int[]>();
		bool escaped = false, inQuotes = false;
		int indent = 0;
		for(int i = 0, l = str.Length; i < l; i++)
		{
			var ch = str[i];
			if(!escaped && !inQuotes)
				switch(ch)
				{
					case '[':
					case '{': indices.Add(new[] { i, 1, 0, INDENT_SIZE * ++indent }); break;
					case ',': indices.Add(new[] { i, 1, 0, INDENT_SIZE * indent }); break;
					case ']':
					// The closing bracket drops one level before its indent is computed, so it
					// lines up with its opening bracket.
					case '}': indices.Add(new[] { i, -1, INDENT_SIZE * --indent, 0 }); break;
					// A colon gets one space on each side. For example, {"a":1} becomes "{", a
					// line with four spaces and "a" : 1, then "}".
					case ':': indices.Add(new[] { i, 0, 1, 1 }); break;
				}
			inQuotes = ch == '"' ? !inQuotes : inQuotes;
			// A backslash sets escaped only for the next character, so a pair of backslashes
			// cancels out.
			escaped = ch == '\\' ? !escaped : false;
		}
		if(indices.Count > 0)
		{
			var sb = new System.Text.StringBuilder(str.Length * 2);
			int ti = 0;
			foreach(var item in indices)
			{
				var index = item[0];
				var preSpaces = item[2];
				var postSpaces = item[3];
				bool removeSpaceBefore = item[1] == -1;
				bool addNewLineAfter = item[1] == 1;

				sb.Append(str.Substring(ti, index - ti));
				if(removeSpaceBefore) sb.AppendLine();
				if(preSpaces > 0) sb.Append(new string(' ', preSpaces));
				sb.Append(str[index]);
				if(addNewLineAfter) sb.AppendLine();
				if(postSpaces > 0) sb.Append(new string(' ', postSpaces));
				ti = index + 1;
			}
			str = sb.ToString();
		}
		return str.Replace(@"\{\}", "{}").Replace(@"\[\]", "[]");
	}
	#endregion Private Methods
	
	#region Static Methods
    public static string ExportConfig() 
	{
		Dictionary< string, Dictionary<string, string>> output = new Dictionary< string, Dictionary<string, string>>();

		var keylist1 = new List<string>(configset.Keys);
		foreach(string key1 in keylist1)
		{
			var keylist2 = new List<string>(configset[key1].Keys);
			output[key1] = new Dictionary<string, string>();
			foreach(string key2 in keylist2)
			{
				// Values are stored as ToString text, such as "True" for a bool or the name for an
				// enum, which ParseDictionary reads back.
				output[key1][key2]= configset[key1][key2].ToString();
			}
		}

		return FormatJson(JSONCodec.Encode(output));
	}

	public static void ImportConfig(string s)
	{
		// The result is built in a separate dictionary and assigned only at the end. A parse error
		// leaves configset unchanged, and keys missing from the input are dropped.
		var obj = JSONCodec.Decode<Dictionary< string, Dictionary<string, string>>>(s);
		Dictionary< string, Dictionary<string, object>> outdic = new Dictionary< string, Dictionary<string, object>>();

		var keylist1 = new List<string>(obj.Keys);

		// One shared derived instance serves as the property template for every key.
		object template = GetDeriviedTypeInstance();
		foreach(string key1 in keylist1)
		{
			outdic[key1] = new Dictionary<string, object>();
			ParseDictionary(obj[key1], outdic[key1], new BaseQualitySettings());
			ParseDictionary(obj[key1], outdic[key1], template);
		}
		configset = outdic;
	}
	
	
	public static string KeyForDevice()
    {
        string value = "Average";
        // Medium is grouped with the low-end bucket. Any value not listed maps to "Average".
        switch (AndroidQualitySettings.Quality)
        {
            case AndroidQuality.Unknown:
            case AndroidQuality.Basic:
            case AndroidQuality.Low:
                value = "LowEnd";
                break;
            case AndroidQuality.Medium:
                value = "LowEnd";
                break;
            case AndroidQuality.High:
                value = "HiEnd";
                break;
            case AndroidQuality.Ultra:
                value = "UltraHigh";
                break;
            default:
                value = "Average";
                break;
        }
        Debug.Log("JR: Quality for " + AndroidQualitySettings.Quality.ToString() + " = " + value);
        return value;
    }
	
	/// <summary>
	/// This is the default initialization. It calls the derived type's DefaultInitialization and falls back to saving the current settings as "Default".
	/// </summary>
	public static void DefaultInitialization()
	{
		try
		{
			// Any failure, including a missing derived type or method, saves the current settings
			// under "Default".
			GetDeriviedType().GetMethods().Where(t => t.Name.Equals("DefaultInitialization")).First().Invoke(GetDeriviedTypeInstance(), new object[0]);
		}
		catch 
		{
			// Generic Default
			SaveToDictionary("Default");
		}
	}

	/// <summary>
	/// Return the config file path
	/// </summary>
	public static string GetConfigPath()
	{
		try
		{
			// If the derived method returns something other than a string, "as" yields null rather
			// than the default path.
			return GetDeriviedType().GetMethods().Where(t => t.Name.Equals("GetConfigPath")).First().Invoke(GetDeriviedTypeInstance(), new object[0]) as string;
		}
		catch 
		{
			// Return the default location
			return "Assets/Resources/DQ.txt";
		}
	}
	#endregion Static Methods
}
