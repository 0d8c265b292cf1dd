/*
 * Holds the list of external entries and the ids to localize. It loads from Externals.xml through
 * Utils.DeserializeObject, and can also round-trip through FastSerializer. The binary order is
 * idsToLocalize first, then items.
 */
using System.Collections.Generic;
using FastSerializer;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Xml.Serialization;

[Serializable]
public class ExternalsConfig : ISerializable
{
		[XmlArray("idsToLocalize")]
    public string[] idsToLocalize;
    public List<ExternalData> items = new List<ExternalData>();

    public ExternalsConfig()
    {
    }

    /// <summary>
    /// Copies the read list into a new List so items is always a concrete List&lt;ExternalData&gt;.
    /// </summary>
    public ExternalsConfig(SerializationInfo info, StreamingContext context)
    {
        var r = SerializationReader.GetReader(info);
        idsToLocalize = r.ReadArray<string>();
        items = new List<ExternalData>(r.ReadList<ExternalData>());
    }

    public static ExternalsConfig LoadInstance()
    {
        return Utils.DeserializeObject<ExternalsConfig>("Assets/Configs/XML/Externals.xml");
    }

    #region Serialization...

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        var w = SerializationWriter.GetWriter();
        w.Write(idsToLocalize);
        w.Write(items);
        w.AddToInfo(info);
    }

    #endregion
}
