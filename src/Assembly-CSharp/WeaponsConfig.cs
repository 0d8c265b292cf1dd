/*
 * Weapon configuration list loaded from ShooterWeapons.xml by LoadInstance. An ISerializable pair
 * streams the whole items list through FastSerializer.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class WeaponsConfig : System.Runtime.Serialization.ISerializable
{
    public List<WeaponData> items = new List<WeaponData>();
    
    public WeaponsConfig ()
    {
    }

    public WeaponsConfig( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader( info );

        // Copied into a fresh List, so later edits to items do not change the collection the
        // reader returned.
        items = new List<WeaponData>( reader.ReadList<WeaponData>() );
    }

	public static WeaponsConfig LoadInstance()
	{
		return Utils.DeserializeObject<WeaponsConfig>( "Assets/Configs/XML/ShooterWeapons.xml" );
	}
    
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();

        writer.Write( items );

        writer.AddToInfo( info );
    }
}
