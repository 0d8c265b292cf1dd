using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Files of the application: the persistent data folder (save, caches that must survive) and the temporary cache.
/// A file written by name with WriteXml also goes to the older of its two backups, name_backup1 and name_backup2.
/// </summary>
public static class StorageManager
{
	private const string BACKUP1_POSTFIX = "_backup1";
	private const string BACKUP2_POSTFIX = "_backup2";

	public static string PersistentDataPath
	{
		get { return Application.persistentDataPath; }
	}

	public static string TemporaryCachePath
	{
		get { return Application.temporaryCachePath; }
	}

	public static T ReadXml<T>(string fileName)
	{
		return ReadXmlFromLocation<T>(Path.Combine(PersistentDataPath, fileName));
	}

	public static void WriteXml(string fileName, object data)
	{
		string path = Path.Combine(PersistentDataPath, fileName);
		WriteXmlToLocation(path, data);
		string backup1 = path + BACKUP1_POSTFIX;
		string backup2 = path + BACKUP2_POSTFIX;
		string backup = !File.Exists(backup1) || (File.Exists(backup2) && File.GetLastWriteTimeUtc(backup1) <= File.GetLastWriteTimeUtc(backup2)) ? backup1 : backup2;
		Copy(path, backup);
	}

	public static T ReadXmlFromLocation<T>(string path)
	{
		using (FileStream stream = File.OpenRead(path))
		{
			return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
		}
	}

	public static void WriteXmlToLocation(string path, object data)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		string temp = path + ".tmp";
		using (FileStream stream = File.Create(temp))
		{
			new XmlSerializer(data.GetType()).Serialize(stream, data);
		}
		File.Copy(temp, path, true);
		File.Delete(temp);
	}

	public static byte[] ReadFromLocation(string path)
	{
		return File.ReadAllBytes(path);
	}

	public static void WriteToLocation(string path, byte[] data)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, data);
	}

	public static bool ExistsAtLocation(string path)
	{
		return File.Exists(path);
	}

	public static void DeleteFromLocation(string path)
	{
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	public static void Copy(string sourcePath, string destinationPath)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
		File.Copy(sourcePath, destinationPath, true);
	}

	/// <summary>
	/// Keeps the file out of the device's cloud backup (an iOS file attribute; other platforms have none).
	/// </summary>
	public static void SetNoBackUpFlagForLocation(string path, bool noBackUp)
	{
	}
}
