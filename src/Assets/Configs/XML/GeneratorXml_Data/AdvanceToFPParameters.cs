/*
 * Carries seven float tuning values: lengths of a beginning and an ending phase in meters,
 * running, crouch and strafe speeds, and shooting and reload probabilities. They come either from
 * XML attributes or from a binary payload of seven four-byte floats. The serialization constructor
 * must read that payload in the same order that GetObjectData writes it.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class AdvanceToFPParameters : ISerializable {
    [XmlAttribute("BeginningPhaseLengthMeters")]
    public float BeginningPhaseLengthMeters;
    [XmlAttribute("EndingPhaseLengthMeters")]
    public float EndingPhaseLengthMeters;
    [XmlAttribute("SpeedRunning")]
    public float SpeedRunning;
    [XmlAttribute("SpeedCrouch")]
    public float SpeedCrouch;
    [XmlAttribute("SpeedStrafeLeftRight")]
    public float SpeedStrafeLeftRight;
    [XmlAttribute("ShootingProbability")]
    public float ShootingProbability;
    /// <summary>
    /// The XML attribute is spelled "ReloadProbabilty" like the field, so config files have to use
    /// that exact spelling for the value to load.
    /// </summary>
    [XmlAttribute("ReloadProbabilty")]
    public float ReloadProbabilty;
    public AdvanceToFPParameters(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        BeginningPhaseLengthMeters = reader.ReadSingle();
        EndingPhaseLengthMeters = reader.ReadSingle();
        SpeedRunning = reader.ReadSingle();
        SpeedCrouch = reader.ReadSingle();
        SpeedStrafeLeftRight = reader.ReadSingle();
        ShootingProbability = reader.ReadSingle();
        ReloadProbabilty = reader.ReadSingle();
    }	

    /// <summary>
    /// XmlSerializer needs this public parameterless constructor to create the object before it
    /// assigns the attributes.
    /// </summary>
    public AdvanceToFPParameters() {}
    
    
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        ((BinaryWriter) writer).Write(BeginningPhaseLengthMeters);
        ((BinaryWriter) writer).Write(EndingPhaseLengthMeters);
        ((BinaryWriter) writer).Write(SpeedRunning);
        ((BinaryWriter) writer).Write(SpeedCrouch);
        ((BinaryWriter) writer).Write(SpeedStrafeLeftRight);
        ((BinaryWriter) writer).Write(ShootingProbability);
        ((BinaryWriter) writer).Write(ReloadProbabilty);



        // AddToInfo stores the bytes written above in info, and the deserializing constructor gets
        // them back through SerializationReader.GetReader.
        writer.AddToInfo(info);
    }
}
