/*
 * Holds the list of heroic mission entries read from the HeroicMissions.xml config asset, and
 * carries that list through FastSerializer in the ISerializable constructor and GetObjectData
 * pair.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Runtime.Serialization;

[Serializable]
public class HeroicMissionsConfig : ISerializable {
	public List<HeroicMissionData> items = new List<HeroicMissionData>();

  public HeroicMissionsConfig() {
  }

  public HeroicMissionsConfig(SerializationInfo info, StreamingContext context) {
    var r = FastSerializer.SerializationReader.GetReader(info);
    items = new List<HeroicMissionData>(r.ReadList<HeroicMissionData>());
  }

  /// <summary>
  /// Reads the asset again on every call and keeps no cached instance, so callers should hold on to
  /// the result.
  /// </summary>
  public static HeroicMissionsConfig LoadInstance() {
    return Utils.DeserializeObject<HeroicMissionsConfig>("Assets/Configs/XML/HeroicMissions.xml");
  }

  public void GetObjectData(SerializationInfo info, StreamingContext context) {
    var w = FastSerializer.SerializationWriter.GetWriter();
    w.Write(items);
    w.AddToInfo(info);
  }
}
