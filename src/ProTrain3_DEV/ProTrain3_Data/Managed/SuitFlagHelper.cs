/*
 * Singleton giving access to the suit flags config, loaded on first use and then kept on the
 * instance.
 */
using System.Xml.Serialization;

public class SuitFlagHelper : Singleton< SuitFlagHelper >
{
	public const string CONFIG_FILENAME = "Assets/Configs/XML/SuitFlags.xml";

	public static SuitFlagsConfig LoadInstance()
	{
		SuitFlagsConfig parsed = Utils.DeserializeObject< SuitFlagsConfig >(SuitFlagHelper.CONFIG_FILENAME);
		return parsed;
	}


	static public SuitFlagsConfig Config
	{
		get
		{
			return SuitFlagHelper.Instance.SuitFlagsConfig;
		}
	}
	
	private SuitFlagsConfig SuitFlagsConfig
	{
		get
		{
			// The first read calls SuitFlagsConfig.LoadInstance, not this class's LoadInstance;
			// later reads return the stored object.
			if (_suitFlagsConfig == null)
			{
				_suitFlagsConfig = global::SuitFlagsConfig.LoadInstance();
			}
			return _suitFlagsConfig;
		}
	}

	
	private SuitFlagsConfig _suitFlagsConfig = null;
}
