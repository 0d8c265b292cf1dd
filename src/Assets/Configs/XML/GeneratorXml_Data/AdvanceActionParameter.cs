/*
 * Holds three float probabilities for an advance decision, filled either from XML attributes of
 * the same names or from a FastSerializer binary payload. The serialization constructor reads the
 * values back in exactly the order GetObjectData writes them, so adding or reordering a field
 * means changing both methods together.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class AdvanceActionParameter : ISerializable {
    [XmlAttribute("DoAdvanceProbability")]
    public float DoAdvanceProbability;
    [XmlAttribute("DoChargeProbability")]
    public float DoChargeProbability;
    [XmlAttribute("DoGrenadeProbability")]
    public float DoGrenadeProbability;
    public AdvanceActionParameter(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        DoAdvanceProbability = reader.ReadSingle();
        DoChargeProbability = reader.ReadSingle();
        DoGrenadeProbability = reader.ReadSingle();
    }	

    public AdvanceActionParameter() {}
    
    
    /// <summary>
    /// Casting to BinaryWriter writes each float as its raw four bytes, which is what the
    /// ReadSingle calls in the constructor expect.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        ((BinaryWriter) writer).Write(DoAdvanceProbability);
        ((BinaryWriter) writer).Write(DoChargeProbability);
        ((BinaryWriter) writer).Write(DoGrenadeProbability);



        writer.AddToInfo(info);
    }
}
