/*
 * Tuning values for the AI hivemind, loaded from Hivemind.xml, plus a list of periods. The three
 * FP* values drive fire point heat: a fire point is set to FPOccupiedTemperature when its occupier
 * leaves, then loses FPCoolingRateAfterLeave or FPCoolingRateAfterDeath per second. For example,
 * 10 with a rate of 2 stays warm for 5 seconds. The binary form writes periods first, then the
 * seven floats in declaration order.
 */
using System.Collections.Generic;
using FastSerializer;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Xml.Serialization;

[Serializable]
public class HivemindConfig : ISerializable
{
  [XmlAttribute("MinSpeechDelay")] 
  public float MinSpeechDelay;
  [XmlAttribute("MaxSpeechDelay")] 
  public float MaxSpeechDelay;
  [XmlAttribute("AlliesDamagePercent")] 
  public float AlliesDamagePercent;
  [XmlAttribute("FPOccupiedTemperature")] 
  public float FPOccupiedTemperature;
  [XmlAttribute("FPCoolingRateAfterDeath")] 
  public float FPCoolingRateAfterDeath;
  [XmlAttribute("FPCoolingRateAfterLeave")] 
  public float FPCoolingRateAfterLeave;
  [XmlAttribute("FPTemperatureSensitivity")] 
  public float FPTemperatureSensitivity;

  public List<HivemindPeriod> periods = new List<HivemindPeriod>();

  public HivemindConfig()
  {
  }

  /// <summary>
  /// Field order here must match GetObjectData exactly: periods, then MinSpeechDelay through
  /// FPTemperatureSensitivity. A mismatch shifts every later value.
  /// </summary>
  public HivemindConfig(SerializationInfo info, StreamingContext context)
  {
    var r = SerializationReader.GetReader(info);
    periods = new List<HivemindPeriod>(r.ReadList<HivemindPeriod>());

    MinSpeechDelay = r.ReadSingle();
    MaxSpeechDelay = r.ReadSingle();
    AlliesDamagePercent = r.ReadSingle();
    FPOccupiedTemperature = r.ReadSingle();
    FPCoolingRateAfterDeath = r.ReadSingle();
    FPCoolingRateAfterLeave = r.ReadSingle();
    FPTemperatureSensitivity = r.ReadSingle();
  }
  
  public static HivemindConfig LoadInstance()
  {
    return Utils.DeserializeObject<HivemindConfig>("Assets/Configs/XML/Hivemind.xml");
  }

  #region Serialization...

  public void GetObjectData(SerializationInfo info, StreamingContext context)
  {
    var w = SerializationWriter.GetWriter();
    w.Write(periods);

    w.Write(MinSpeechDelay);
    w.Write(MaxSpeechDelay);
    w.Write(AlliesDamagePercent);
    w.Write(FPOccupiedTemperature);
    w.Write(FPCoolingRateAfterDeath);
    w.Write(FPCoolingRateAfterLeave);
    w.Write(FPTemperatureSensitivity);
    w.AddToInfo(info);
  }
  #endregion
}
