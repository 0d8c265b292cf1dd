/*
 * Stores the tuning values for a charge sequence: walk and patrol speeds, min/max interval pairs
 * for walking, standing and idling, a distance to the player, a delay before the final blow, and
 * an integer count of shooting sequences per reload. In binary form these are eight floats, one
 * Int32 and then four more floats, in declared order. GetObjectData and the serialization
 * constructor must agree field by field, or every later value is misread.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class ChargeSequenceParameters : ISerializable {
    [XmlAttribute("WalkSpeed")]
    public float WalkSpeed;
    [XmlAttribute("PatrolSpeed")]
    public float PatrolSpeed;
    /// <summary>
    /// Min/max pairs are stored as given; nothing here checks that the min is at most the max.
    /// </summary>
    [XmlAttribute("WalkIntervalMin")]
    public float WalkIntervalMin;
    [XmlAttribute("WalkIntervalMax")]
    public float WalkIntervalMax;
    [XmlAttribute("StandIntervalMin")]
    public float StandIntervalMin;
    [XmlAttribute("StandIntervalMax")]
    public float StandIntervalMax;
    [XmlAttribute("DistanceToPlayer")]
    public float DistanceToPlayer;
    [XmlAttribute("DelayBeforeFinalBlow")]
    public float DelayBeforeFinalBlow;
    [XmlAttribute("ShootingSequencesPerReload")]
    public int ShootingSequencesPerReload;
    [XmlAttribute("MinIdlePeriodWalk")]
    public float MinIdlePeriodWalk;
    [XmlAttribute("MaxIdlePeriodWalk")]
    public float MaxIdlePeriodWalk;
    [XmlAttribute("MinIdlePeriodStand")]
    public float MinIdlePeriodStand;
    [XmlAttribute("MaxIdlePeriodStand")]
    public float MaxIdlePeriodStand;
    public ChargeSequenceParameters(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        WalkSpeed = reader.ReadSingle();
        PatrolSpeed = reader.ReadSingle();
        WalkIntervalMin = reader.ReadSingle();
        WalkIntervalMax = reader.ReadSingle();
        StandIntervalMin = reader.ReadSingle();
        StandIntervalMax = reader.ReadSingle();
        DistanceToPlayer = reader.ReadSingle();
        DelayBeforeFinalBlow = reader.ReadSingle();
        // The only integer in the stream: ReadInt32 pairs with the int Write overload in
        // GetObjectData. If either side treated it as a float, the two would still be four bytes
        // wide but would decode differently.
        ShootingSequencesPerReload = reader.ReadInt32();
        MinIdlePeriodWalk = reader.ReadSingle();
        MaxIdlePeriodWalk = reader.ReadSingle();
        MinIdlePeriodStand = reader.ReadSingle();
        MaxIdlePeriodStand = reader.ReadSingle();
    }	

    public ChargeSequenceParameters() {}
    
    
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        ((BinaryWriter) writer).Write(WalkSpeed);
        ((BinaryWriter) writer).Write(PatrolSpeed);
        ((BinaryWriter) writer).Write(WalkIntervalMin);
        ((BinaryWriter) writer).Write(WalkIntervalMax);
        ((BinaryWriter) writer).Write(StandIntervalMin);
        ((BinaryWriter) writer).Write(StandIntervalMax);
        ((BinaryWriter) writer).Write(DistanceToPlayer);
        ((BinaryWriter) writer).Write(DelayBeforeFinalBlow);
        ((BinaryWriter) writer).Write(ShootingSequencesPerReload);
        ((BinaryWriter) writer).Write(MinIdlePeriodWalk);
        ((BinaryWriter) writer).Write(MaxIdlePeriodWalk);
        ((BinaryWriter) writer).Write(MinIdlePeriodStand);
        ((BinaryWriter) writer).Write(MaxIdlePeriodStand);



        writer.AddToInfo(info);
    }
}
