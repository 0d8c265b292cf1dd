/*
 * Loads a list of enemy naming entries from an XML file. Each entry holds a target set id, an
 * enemy id, singular and plural names, and singular and plural types. EnemyTargetNamesConfig owns
 * the list and serializes it as a whole with ReadList and Write(items). EnemyTargetName writes and
 * reads its six strings in one fixed order. LoadInstance is the entry point for getting the
 * XML-backed config.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class EnemyTargetNamesConfig : ISerializable {
    /// <summary>
    /// Initialized to an empty list so that a default-constructed config has a usable collection.
    /// </summary>
    public List<EnemyTargetName> items = new List<EnemyTargetName>();

    public EnemyTargetNamesConfig() {}

    public EnemyTargetNamesConfig(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        // Wrapping ReadList's result in a new List gives the config its own list instance.
        items = new List<EnemyTargetName>(reader.ReadList<EnemyTargetName>());
    }

    public static EnemyTargetNamesConfig LoadInstance() {
        // The file path is fixed and relative to the project; the parsing itself is done by
        // Utils.DeserializeObject.
        return Utils.DeserializeObject<EnemyTargetNamesConfig>("Assets/Configs/XML/EnemyTargetNames.xml");
    }
    
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        writer.Write(items);
        writer.AddToInfo(info);
    }
}


[Serializable]
public class EnemyTargetName : ISerializable {
    [XmlAttribute("EnemyTargetSetID")]
    public string EnemyTargetSetID;
	[XmlAttribute("EnemyID")]
    public string EnemyID;
	[XmlAttribute("EnemyName")]
    public string EnemyName;
	[XmlAttribute("EnemyNamePlural")]
    public string EnemyNamePlural;
	[XmlAttribute("EnemyType")]
    public string EnemyType;
	[XmlAttribute("EnemyTypePlural")]
    public string EnemyTypePlural;

    /// <summary>
    /// The six strings are read in the same order that GetObjectData writes them; swapping two of
    /// them here would silently exchange their values.
    /// </summary>
    public EnemyTargetName(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        EnemyTargetSetID = reader.ReadString();
        EnemyID = reader.ReadString();
        EnemyName = reader.ReadString();
        EnemyNamePlural = reader.ReadString();
        EnemyType = reader.ReadString();
        EnemyTypePlural = reader.ReadString();
    }	
    
    public EnemyTargetName() {}
    /// <summary>
    /// Strings are immutable, so this shallow copy behaves as an independent one.
    /// </summary>
    public EnemyTargetName Clone() {
        return (EnemyTargetName) MemberwiseClone();
    }
    
    
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        writer.Write(EnemyTargetSetID);
        writer.Write(EnemyID);
        writer.Write(EnemyName);
        writer.Write(EnemyNamePlural);
        writer.Write(EnemyType);
        writer.Write(EnemyTypePlural);



        writer.AddToInfo(info);
    }
}
