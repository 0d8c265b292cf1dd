/*
 * Holds distance bands with their probabilities for selecting a position: short up to a max
 * distance, near up to a max distance, and cross between a min and a max. It also holds a retreat
 * threshold for friends. All eight values are floats, read from XML attributes or from a binary
 * payload in declared order.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class SelectingFPParameters : ISerializable {
    [XmlAttribute("ShortMaxDistance")]
    public float ShortMaxDistance;
    [XmlAttribute("ShortProbability")]
    public float ShortProbability;
    [XmlAttribute("NearMaxDistance")]
    public float NearMaxDistance;
    [XmlAttribute("NearProbability")]
    public float NearProbability;
    /// <summary>
    /// Nothing here checks that the cross min is below the cross max or that the probabilities add
    /// up to any total.
    /// </summary>
    [XmlAttribute("CrossMinDistance")]
    public float CrossMinDistance;
    [XmlAttribute("CrossMaxDistance")]
    public float CrossMaxDistance;
    [XmlAttribute("CrossProbability")]
    public float CrossProbability;
    [XmlAttribute("RetreatIfLessFriendsThan")]
    public float RetreatIfLessFriendsThan;
    public SelectingFPParameters(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        ShortMaxDistance = reader.ReadSingle();
        ShortProbability = reader.ReadSingle();
        NearMaxDistance = reader.ReadSingle();
        NearProbability = reader.ReadSingle();
        CrossMinDistance = reader.ReadSingle();
        CrossMaxDistance = reader.ReadSingle();
        CrossProbability = reader.ReadSingle();
        RetreatIfLessFriendsThan = reader.ReadSingle();
    }	

    public SelectingFPParameters() {}
    
    
    /// <summary>
    /// Writes eight four-byte floats; the constructor reads them back with ReadSingle in this same
    /// order.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        ((BinaryWriter) writer).Write(ShortMaxDistance);
        ((BinaryWriter) writer).Write(ShortProbability);
        ((BinaryWriter) writer).Write(NearMaxDistance);
        ((BinaryWriter) writer).Write(NearProbability);
        ((BinaryWriter) writer).Write(CrossMinDistance);
        ((BinaryWriter) writer).Write(CrossMaxDistance);
        ((BinaryWriter) writer).Write(CrossProbability);
        ((BinaryWriter) writer).Write(RetreatIfLessFriendsThan);



        writer.AddToInfo(info);
    }
}
