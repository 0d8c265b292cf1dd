/*
 * Holds every VIP event configuration. LoadInstance deserializes the list from VIPEvents.xml, and
 * the ISerializable pair writes and reads it as one list.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class VIPEventsConfig : System.Runtime.Serialization.ISerializable
{
	/// <summary>
	/// Starts empty, so a configuration built with the parameterless constructor never has a null
	/// list.
	/// </summary>
	public List<VIPEventConf> items = new List<VIPEventConf> ();
	
	public VIPEventsConfig ()
    {
    }

	public VIPEventsConfig( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader( info );
		
    	items = new List<VIPEventConf>( reader.ReadList<VIPEventConf> () );
    }

	public static VIPEventsConfig LoadInstance()
	{
		return Utils.DeserializeObject<VIPEventsConfig>( "Assets/Configs/XML/VIPEvents.xml" );
	}
    
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();

		writer.Write( items );

        writer.AddToInfo( info );
    }
}
