/*
 * Holds the list of heroic event entries read from the HeroicEvents.xml config asset, and carries
 * that list through FastSerializer in the ISerializable constructor and GetObjectData pair.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Runtime.Serialization;

[Serializable]
public class HeroicEventsConfig : ISerializable {
	public List<HeroicEventData> items = new List<HeroicEventData>();

  public HeroicEventsConfig() {
  }

  public HeroicEventsConfig(SerializationInfo info, StreamingContext context) {
    var r = FastSerializer.SerializationReader.GetReader(info);
    items = new List<HeroicEventData>(r.ReadList<HeroicEventData>());
  }

  /// <summary>
  /// Reads the asset again on every call and keeps no cached instance, so callers should hold on to
  /// the result.
  /// </summary>
  public static HeroicEventsConfig LoadInstance() {
    return Utils.DeserializeObject<HeroicEventsConfig>("Assets/Configs/XML/HeroicEvents.xml");
  }

  public void GetObjectData(SerializationInfo info, StreamingContext context) {
    var w = FastSerializer.SerializationWriter.GetWriter();
    w.Write(items);
    w.AddToInfo(info);
  }
}
