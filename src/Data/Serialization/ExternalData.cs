/*
 * One entry of the externals configuration, readable from XML attributes or through the
 * FastSerializer binary path. The two binary methods must read and write the five fields in the
 * same order: node, id, xlsId, defaultValue, standart.
 */
using FastSerializer;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;
using UnityObject = UnityEngine.Object;

[Serializable]
public class ExternalData : ISerializable
{
    [XmlAttribute("node")]
    public string node;

    [XmlAttribute("id")]
    public string id;

    [XmlAttribute("xlsId")]
    public string xlsId;

    [XmlAttribute("defaultValue")]
    public string defaultValue;

    [XmlAttribute("standart")]
    public bool standart;

    /// <summary>
    /// Reads back the values written by GetObjectData in the same sequence. Any field added to one
    /// method must be added to the other at the same position.
    /// </summary>
    public ExternalData(SerializationInfo info, StreamingContext context)
    {
        var r = SerializationReader.GetReader(info);
        node = r.ReadString();
        id = r.ReadString();
        xlsId = r.ReadString();
        defaultValue = r.ReadString();
        standart = r.ReadBoolean();
    }

    public ExternalData()
    {
    }

    #region Serialization...

    /// <summary>
    /// Shallow copy. All fields are strings or a bool, so the copy's fields can be changed without
    /// affecting the source.
    /// </summary>
    public ExternalData Clone()
        => (ExternalData) MemberwiseClone();

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        var w = SerializationWriter.GetWriter();
        w.Write(node);
        w.Write(id);
        w.Write(xlsId);
        w.Write(defaultValue);
        w.Write(standart);
        w.AddToInfo(info);
    }

    #endregion
}
