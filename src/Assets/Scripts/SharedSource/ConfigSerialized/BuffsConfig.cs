/*
 * Wraps the list of BuffData rows loaded from Buffs.xml and streams that list as a single value
 * through FastSerializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

[Serializable]
public class BuffsConfig : ISerializable
{
	#region Fields

	public List<BuffData> items = new List<BuffData>();

	#endregion


	#region Constructors And Destructor

	public BuffsConfig()
	{
	}

	public BuffsConfig(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);

		// Copies the read elements into a new List; a null from ReadList would make the List
		// constructor throw ArgumentNullException.
		items = new List<BuffData>((IEnumerable<BuffData>)reader.ReadList<BuffData>());
	}

	#endregion


	/// <summary>
	/// Passes the fixed asset path to Utils.DeserializeObject and returns its result as is.
	/// </summary>
	public static BuffsConfig LoadInstance()
	{
		return Utils.DeserializeObject<BuffsConfig>("Assets/Configs/XML/Buffs.xml");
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
