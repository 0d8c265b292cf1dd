using System.Globalization;
using System.Xml;

/// <summary>
/// A sound of Sounds.xml (a SoundInfo element): id; volume (0..1, default 1); loop; music (played at the music volume,
/// else at the sound volume); spatial (3D at its position); minDuration (seconds a copy plays before another starts);
/// maxCopies (copies playing at once, 0: any); uniqueSource (index of its own source, -1: none).
/// </summary>
public class SoundInformation
{
	public string id;
	public float volume = 1f;
	public bool loop;
	public bool music;
	public bool spatial;
	public float minDuration;
	public int maxCopies;
	public int uniqueSource = -1;

	public void Parse(XmlNode soundEntry)
	{
		id = soundEntry.Attributes["id"].Value;
		volume = ReadFloat(soundEntry, "volume", volume);
		loop = ReadBool(soundEntry, "loop", loop);
		music = ReadBool(soundEntry, "music", music);
		spatial = ReadBool(soundEntry, "spatial", spatial);
		minDuration = ReadFloat(soundEntry, "minDuration", minDuration);
		maxCopies = (int)ReadFloat(soundEntry, "maxCopies", maxCopies);
		uniqueSource = (int)ReadFloat(soundEntry, "uniqueSource", uniqueSource);
	}

	private static float ReadFloat(XmlNode node, string name, float defaultValue)
	{
		XmlNode attribute = node.Attributes.GetNamedItem(name);
		return attribute != null ? float.Parse(attribute.Value, CultureInfo.InvariantCulture) : defaultValue;
	}

	private static bool ReadBool(XmlNode node, string name, bool defaultValue)
	{
		XmlNode attribute = node.Attributes.GetNamedItem(name);
		return attribute != null ? bool.Parse(attribute.Value) : defaultValue;
	}
}
