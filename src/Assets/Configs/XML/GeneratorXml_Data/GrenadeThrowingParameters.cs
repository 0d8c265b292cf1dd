/*
 * Holds the delays before and after a grenade throw. They are read from XML attributes or from a
 * binary payload of two floats that is written and read in the same order.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class GrenadeThrowingParameters : ISerializable {
    [XmlAttribute("DelayBeforeThrow")]
    public float DelayBeforeThrow;
    [XmlAttribute("DelayAfterThrow")]
    public float DelayAfterThrow;
    public GrenadeThrowingParameters(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        DelayBeforeThrow = reader.ReadSingle();
        DelayAfterThrow = reader.ReadSingle();
    }	

    public GrenadeThrowingParameters() {}
    
    
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        ((BinaryWriter) writer).Write(DelayBeforeThrow);
        ((BinaryWriter) writer).Write(DelayAfterThrow);



        // AddToInfo hands the eight bytes written above to info for the serialization constructor
        // to read back.
        writer.AddToInfo(info);
    }
}
