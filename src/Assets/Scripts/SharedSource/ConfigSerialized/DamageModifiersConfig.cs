/*
 * Holds the list of DamageModifierData rows from DamageModifiers.xml. LoadInstance reads them from
 * that asset path, and the ISerializable pair streams the list as one value through
 * FastSerializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

[Serializable]
public class DamageModifiersConfig : ISerializable
{
	#region Fields

	public List<DamageModifierData> items = new List<DamageModifierData>();

	#endregion


	#region Constructors And Destructor

	public DamageModifiersConfig()
	{
	}

	public DamageModifiersConfig(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);

		// Copies ReadList's elements into a fresh List; a null result would make the List
		// constructor throw ArgumentNullException.
		items = new List<DamageModifierData>((IEnumerable<DamageModifierData>)reader.ReadList<DamageModifierData>());
	}

	#endregion


	public static DamageModifiersConfig LoadInstance()
	{
		return Utils.DeserializeObject<DamageModifiersConfig>("Assets/Configs/XML/DamageModifiers.xml");
	}


	#region ISerializable implementation

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();

		// The whole list goes out in one Write call, matching the single ReadList call in the
		// constructor. Any field added to this class must be written and read at the same position
		// relative to it.
		writer.Write(items);

		writer.AddToInfo(info);
	}

	#endregion
}
