/// <summary>
/// Typed reads of the values that StorageManagerCached.WriteCached keeps in the save, with a default for a value
/// that was never saved.
/// </summary>
public static class StorageHelper
{
	public static T ReadXml<T>(string key, T defaultValue)
	{
		object value = StorageManagerCached.Read<T>(key);
		return value is T ? (T)value : defaultValue;
	}

	public static int ReadInt(string key, int defaultValue = 0)
	{
		return ReadXml(key, defaultValue);
	}

	public static long ReadLong(string key, long defaultValue = 0L)
	{
		return ReadXml(key, defaultValue);
	}

	public static float ReadFloat(string key, float defaultValue = 0f)
	{
		return ReadXml(key, defaultValue);
	}

	public static double ReadDouble(string key, double defaultValue = 0.0)
	{
		return ReadXml(key, defaultValue);
	}

	public static bool ReadBool(string key, bool defaultValue = false)
	{
		return ReadXml(key, defaultValue);
	}

	public static string ReadString(string key, string defaultValue = "")
	{
		return ReadXml(key, defaultValue);
	}
}
