/*
 * Holds the list of VIP event tiers. LoadInstance deserializes it from VIPEventTiers.xml through
 * Utils, and the ISerializable members stream the whole list as a single FastSerializer entry.
 */
using System;
using System.Collections.Generic;



[Serializable]
public class VIPEventTiersConfig : System.Runtime.Serialization.ISerializable
{
	public List<VIPEventTierConf> items = new List<VIPEventTierConf> ();
	
	public VIPEventTiersConfig ()
    {
    }

	public VIPEventTiersConfig( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader( info );
		
    	// The read list is copied into a new List, so items is a List instance whatever collection
    	// ReadList returns.
    	items = new List<VIPEventTierConf>( reader.ReadList<VIPEventTierConf> () );
    }

	public static VIPEventTiersConfig LoadInstance()
	{
		return Utils.DeserializeObject<VIPEventTiersConfig>( "Assets/Configs/XML/VIPEventTiers.xml" );
	}
    
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();

		writer.Write( items );

        writer.AddToInfo( info );
    }
}
