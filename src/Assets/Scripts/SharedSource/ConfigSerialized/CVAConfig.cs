/*
 * Wraps the list of CVAData rows from CVA.xml and streams it as one list value through
 * FastSerializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

[Serializable]
public class CVAConfig : ISerializable
{
	#region Fields

	public List<CVAData> items = new List<CVAData>();

	#endregion


	#region Constructors And Destructor

	public CVAConfig()
	{
	}

	public CVAConfig(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);

		// Builds a fresh List from whatever ReadList returns; a null result would make the List
		// constructor throw ArgumentNullException.
		items = new List<CVAData>((IEnumerable<CVAData>)reader.ReadList<CVAData>());
	}

	#endregion


	/// <summary>
	/// Returns Utils.DeserializeObject's result for the fixed CVA.xml path without further checks.
	/// </summary>
	public static CVAConfig LoadInstance()
	{
		return Utils.DeserializeObject<CVAConfig>("Assets/Configs/XML/CVA.xml");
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
