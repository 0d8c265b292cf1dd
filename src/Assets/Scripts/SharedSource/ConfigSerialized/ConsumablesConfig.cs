/*
 * Wraps the ConData rows from Consumables.xml in one list, which LoadInstance loads and which is
 * streamed as a single list value through FastSerializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

[Serializable]
public class ConsumablesConfig : ISerializable
{
	#region Fields

	/// <summary>
	/// Starts as an empty list, so a new instance has a usable list before anything is loaded.
	/// </summary>
	public List<ConData> items = new List<ConData>();

	#endregion


	#region Constructors And Destructor

	public ConsumablesConfig()
	{
	}

	public ConsumablesConfig(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);

		// Copies the read elements into a new List; a null result would make the List constructor
		// throw ArgumentNullException.
		items = new List<ConData>((IEnumerable<ConData>)reader.ReadList<ConData>());
	}

	#endregion


	public static ConsumablesConfig LoadInstance()
	{
		return Utils.DeserializeObject<ConsumablesConfig>("Assets/Configs/XML/Consumables.xml");
	}


	#region ISerializable implementation

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();

		writer.Write(items);

		writer.AddToInfo(info);
	}

	#endregion
}
