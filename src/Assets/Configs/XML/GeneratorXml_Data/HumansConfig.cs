/*
 * Holds the AIHumanParameters entries loaded from a fixed XML file and answers lookups by humanId.
 * Its binary form stores only the list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class HumansConfig : ISerializable {
    public List<AIHumanParameters> items = new List<AIHumanParameters>();
    public HumansConfig() {}

    public HumansConfig(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        items = new List<AIHumanParameters>(reader.ReadList<AIHumanParameters>());
    }

    /// <summary>
    /// Scans the list in order, comparing humanId with ordinal string equality, and returns true
    /// once any entry matches.
    /// </summary>
    public bool Contains(string humanId) {
        return items.FindIndex((AIHumanParameters h) => h.humanId == humanId) >= 0;
    }
    
    /// <summary>
    /// Returns the first entry whose humanId matches, or the type's default when none does. With
    /// duplicate ids, the later entries are never returned.
    /// </summary>
    public AIHumanParameters GetParametersByHumanId(string humanId) {
        return items.Find((AIHumanParameters h) => h.humanId == humanId);
    }
    
    public static HumansConfig LoadInstance() {
        return Utils.DeserializeObject<HumansConfig>("Assets/Configs/XML/Humans.xml");
    }
    
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        writer.Write(items);
        writer.AddToInfo(info);
    }
}
