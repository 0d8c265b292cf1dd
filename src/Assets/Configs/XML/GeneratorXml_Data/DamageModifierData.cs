/*
 * Describes damage multipliers for one difficulty and weapon type. There are head, body and limb
 * multipliers for normal targets and for heavy targets, plus base damage and range multipliers.
 * The binary stream is the difficulty enum written as an object, eight raw floats, and then the
 * weapon type enum as an object. Clone gives callers a separate copy to adjust.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class DamageModifierData : ISerializable {
    [XmlAttribute("DifficultType")]
    public MissionData.DifficultType DifficultType;
    [XmlAttribute("HeadMultiplier")]
    public float HeadMultiplier;
    [XmlAttribute("BodyMultiplier")]
    public float BodyMultiplier;
    [XmlAttribute("LimbMultiplier")]
    public float LimbMultiplier;
    [XmlAttribute("HeavyHeadMultiplier")]
    public float HeavyHeadMultiplier;
    [XmlAttribute("HeavyBodyMultiplier")]
    public float HeavyBodyMultiplier;
    [XmlAttribute("HeavyLimbMultiplier")]
    public float HeavyLimbMultiplier;
    [XmlAttribute("BaseDamageMultiplier")]
    public float BaseDamageMultiplier;
    [XmlAttribute("BaseRangeMultiplier")]
    public float BaseRangeMultiplier;
    [XmlAttribute("WeaponType")]
    public WeaponType WeaponType;
    public DamageModifierData(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        // ReadObject returns an object that is cast back to the enum type that
        // WriteObject(DifficultType) stored at this position in GetObjectData.
        DifficultType = (MissionData.DifficultType) (reader.ReadObject());
        HeadMultiplier = reader.ReadSingle();
        BodyMultiplier = reader.ReadSingle();
        LimbMultiplier = reader.ReadSingle();
        HeavyHeadMultiplier = reader.ReadSingle();
        HeavyBodyMultiplier = reader.ReadSingle();
        HeavyLimbMultiplier = reader.ReadSingle();
        BaseDamageMultiplier = reader.ReadSingle();
        BaseRangeMultiplier = reader.ReadSingle();
        WeaponType = (WeaponType) (reader.ReadObject());
    }

    public DamageModifierData() {}

    /// <summary>
    /// MemberwiseClone copies every field, and all of them are enums or floats, so changing the
    /// copy never affects the source.
    /// </summary>
    public DamageModifierData Clone() {
        return (DamageModifierData) MemberwiseClone();
    }
    
    
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        writer.WriteObject(DifficultType);
        ((BinaryWriter) writer).Write(HeadMultiplier);
        ((BinaryWriter) writer).Write(BodyMultiplier);
        ((BinaryWriter) writer).Write(LimbMultiplier);
        ((BinaryWriter) writer).Write(HeavyHeadMultiplier);
        ((BinaryWriter) writer).Write(HeavyBodyMultiplier);
        ((BinaryWriter) writer).Write(HeavyLimbMultiplier);
        ((BinaryWriter) writer).Write(BaseDamageMultiplier);
        ((BinaryWriter) writer).Write(BaseRangeMultiplier);
        writer.WriteObject(WeaponType);



        writer.AddToInfo(info);
    }
}
