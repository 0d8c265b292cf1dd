using System;
using System.Collections.Generic;

/// <summary>
/// Helper класс для работы с конфигом CVA.xml
/// </summary>
public class CVAHelper : Singleton<CVAHelper>
{
    public const string CONFIG_FILENAME = "Assets/Configs/XML/CVA.xml";
    
    private CVAConfig _config;
    
    /// <summary>
    /// Loads the instance of CVAConfig class from the 'CONFIG_FILENAME' xml file
    /// </summary>
    /// <returns> The instance of CVAConfig class with data fro xml file </returns>
    public static CVAConfig LoadInstance()
    {
        CVAConfig configs =
            Utils.DeserializeObject<CVAConfig>(CONFIG_FILENAME);

        return configs;
    }

    public static void AddCVAAdZones(List<string> zones)
    {
        Action<string> addAdZone = adZone =>
        {
            // Null or empty zones and the literal "#NAME?" are skipped. The list is appended to,
            // never cleared, and duplicates are kept.
            if (!string.IsNullOrEmpty(adZone) && adZone != "#NAME?")
            {
                zones.Add(adZone);
            }
        };
		// Zones come out in config item order, which is sorted by index.
		for (int i = 0; i < Config.items.Count; i++)
		{
			addAdZone(Config.items[i].adZone);
		}
	}
	
    public static CVAConfig Config
    {
        get { return Singleton<CVAHelper>.Instance.CVAConfig; }
    }

    private CVAConfig CVAConfig
    {
        get
        {
            // sort data by index
            if (_config == null)
            {
				_config = CVAConfig.LoadInstance();
                // Sorted once, on first load. The comparer returns 0 for equal indexes, and
                // List.Sort is not stable, so items that share an index may come out in any order.
                _config.items.Sort(delegate(CVAData a, CVAData b) 
				{ return a.index < b.index ? -1 : a.index > b.index ? 1 : 0;});
            }
            return _config;
        }
    }
}
