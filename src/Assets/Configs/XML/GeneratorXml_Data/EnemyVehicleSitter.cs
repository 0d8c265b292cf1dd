/*
 * Describes enemies seated in vehicles. Each EnemyVehicleSitter ties a region, a sitter id and an
 * enemy id to an AI type, a target name id, a target type, a wounded-body-part type and a Dummy
 * string. EnemyVehicleSitters holds the whole list, which LoadInstance reads from a fixed XML
 * path. Both classes also have a binary ISerializable form, and the collection stores its items as
 * one list through FastSerializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class EnemyVehicleSitter: ISerializable {
    [XmlAttribute("RegionID")]
    public string RegionID;
    [XmlAttribute("SitterID")]
    public string SitterID;
    [XmlAttribute("EnemyID")]
    public string EnemyID;
    [XmlAttribute("EnemyAIType")]
    public EnemyAIType EnemyAIType;
    [XmlAttribute("TargetNameID")]
    public string TargetNameID;
    [XmlAttribute("EnemyTargetType")]
    public EnemyTargetType EnemyTargetType;
    [XmlAttribute("PartOfBodyWoundedType")]
    public PartOfBodyWoundedType PartOfBodyWoundedType;
    [XmlAttribute("Dummy")]
    public string Dummy;
    public EnemyVehicleSitter(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        RegionID = reader.ReadString();
        SitterID = reader.ReadString();
        EnemyID = reader.ReadString();
        // Enums go through ReadObject and a cast, while strings use ReadString. The sequence
        // string, string, string, enum, string, enum, enum, string must match GetObjectData
        // exactly.
        EnemyAIType = (EnemyAIType) (reader.ReadObject());
        TargetNameID = reader.ReadString();
        EnemyTargetType = (EnemyTargetType) (reader.ReadObject());
        PartOfBodyWoundedType = (PartOfBodyWoundedType) (reader.ReadObject());
        Dummy = reader.ReadString();
    }	

    public EnemyVehicleSitter() {}

    /// <summary>
    /// Every field is a string or an enum, so the shallow MemberwiseClone copy can be changed
    /// without touching the source.
    /// </summary>
    public EnemyVehicleSitter Clone() {
        return (EnemyVehicleSitter) MemberwiseClone();
    }
    
    
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        writer.Write(RegionID);
        writer.Write(SitterID);
        writer.Write(EnemyID);
        writer.WriteObject(EnemyAIType);
        writer.Write(TargetNameID);
        writer.WriteObject(EnemyTargetType);
        writer.WriteObject(PartOfBodyWoundedType);
        writer.Write(Dummy);



        writer.AddToInfo(info);
    }
}

[Serializable]
public class EnemyVehicleSitters : ISerializable {
    public List<EnemyVehicleSitter> items = new List<EnemyVehicleSitter>();
    /// <summary>
    /// The parameterless constructor that XmlSerializer uses; the list starts out empty.
    /// </summary>
    public EnemyVehicleSitters() {}

    public EnemyVehicleSitters(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        // The elements returned by ReadList are copied into a new list that this object owns.
        items = new List<EnemyVehicleSitter>(reader.ReadList<EnemyVehicleSitter>());
    }
    public static EnemyVehicleSitters LoadInstance() {
        return Utils.DeserializeObject<EnemyVehicleSitters>("Assets/Configs/XML/EnemyVehicleSitters.xml");
    }
    
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        writer.Write(items);
        writer.AddToInfo(info);
    }
}
