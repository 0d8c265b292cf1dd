/*
 * Holds the setup for one enemy spawn: the region, squad and enemy ids, plus runtime fields such
 * as timeouts, AI type and target type. Only the three ids travel through serialization, for both
 * XML and the ISerializable path. GetObjectData writes them with FastSerializer and the
 * deserializing constructor reads them back in the same order, so the two must change together.
 * The remaining fields are filled from code, for example from an EnemyVehicleSitter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;

[Serializable]
public class EnemySetting : ISerializable {

    // serialized fields
    [XmlAttribute( "RegionID" )]
    public string RegionID;

    [XmlAttribute( "SquadId" )]
    public string SquadId;

    [XmlAttribute( "EnemyID" )]
    public string EnemyID;

	// not serialized
	[NonSerialized, XmlIgnore]
    public float SpawnTimeout;

	[NonSerialized, XmlIgnore]
    public float AddSpawnTimeout;

	[NonSerialized, XmlIgnore]
    public string EnemyTargetNameID;

	[NonSerialized, XmlIgnore]
	public List<string>			VehicleSlotIDs;

	[NonSerialized, XmlIgnore]
	public PartOfBodyWoundedType NeedKillToPart;

	[NonSerialized, XmlIgnore]
	public string				EnemyAI;

	[NonSerialized, XmlIgnore]
	public float				MaxSpeed;

	[NonSerialized, XmlIgnore]
	public EnemyTargetType		EnemyTargetType		= EnemyTargetType.COMMON_TARGET;

    #region ISerializable implementation
	[SuppressMessage("Gendarme.Rules.Serialization", "UseCorrectISerializableSignaturesRule")]
    public EnemySetting( SerializationInfo info, StreamingContext context ) {
        // Reads must follow the write order in GetObjectData: RegionID, SquadId, then EnemyID.
        FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader( info );
        //get values
        RegionID    = reader.ReadString();
        SquadId = reader.ReadString();
        EnemyID     = reader.ReadString();
        }

	#endregion

	public EnemySetting() {

		}

    /// <summary>
    /// Copies the sitter's id, target type, required body part, AI type name and target-name id;
    /// the region, squad and timeout fields stay unset.
    /// </summary>
    public EnemySetting( EnemyVehicleSitter vSitter ) {
        EnemyID					= vSitter.EnemyID;
        EnemyTargetType			= vSitter.EnemyTargetType;
        NeedKillToPart			= vSitter.PartOfBodyWoundedType;
        EnemyAI					= vSitter.EnemyAIType.ToString();
        EnemyTargetNameID		= vSitter.TargetNameID;
        }

    public EnemySetting Clone() {
        // The copy is shallow, so the clone shares the same VehicleSlotIDs list.
        return (EnemySetting)MemberwiseClone();
        }

	#region ISerializable
	public void GetObjectData(SerializationInfo info, StreamingContext context) {
        FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
        writer.Write( RegionID );
        writer.Write( SquadId );
        writer.Write( EnemyID );
        // Only these three strings end up in the SerializationInfo; every other field is rebuilt
        // by other code after loading.
        writer.AddToInfo( info );
        }
    #endregion
    }
