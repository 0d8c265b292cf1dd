/*
 * Holds an on/off flag and two integer limits for officer spawning. They are read from XML
 * attributes or from a binary payload of one bool and two Int32 values in declared order.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class OfficerSpawningParameters : ISerializable {
    [XmlAttribute("DoSpawning")]
    public bool DoSpawning;
    [XmlAttribute("MaxEnemiesAliveToStartSpawn")]
    public int MaxEnemiesAliveToStartSpawn;
    [XmlAttribute("SpawnRepeats")]
    public int SpawnRepeats;
    public OfficerSpawningParameters(SerializationInfo info, StreamingContext context) {
        var reader = FastSerializer.SerializationReader.GetReader(info);
        // ReadBoolean and ReadInt32 pair with the bool and int BinaryWriter.Write overloads, so
        // changing a field's type requires updating both methods.
        DoSpawning = reader.ReadBoolean();
        MaxEnemiesAliveToStartSpawn = reader.ReadInt32();
        SpawnRepeats = reader.ReadInt32();
    }	

    public OfficerSpawningParameters() {}
    
    
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        var writer = SerializationWriter.GetWriter();
        ((BinaryWriter) writer).Write(DoSpawning);
        ((BinaryWriter) writer).Write(MaxEnemiesAliveToStartSpawn);
        ((BinaryWriter) writer).Write(SpawnRepeats);



        writer.AddToInfo(info);
    }
}
