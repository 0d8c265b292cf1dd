/*
 * Reads and writes DecisionTable objects as XML through XmlSerializer. Both directions build
 * identical overrides that map the Key and Value of KeyValuePair<string,string> to XML attributes,
 * so the read and write formats match. Output is UTF-8, tab-indented, with CRLF line breaks and no
 * XML declaration.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

using UnityEngine;

namespace Zenmetor.DecisionTable
{
  public class DecisionTableXmlSerializer : IDecisionTableSerializer
  {
    /// <summary>
    /// NewLineHandling.None leaves newlines inside text content unchanged. Without the declaration,
    /// the stream starts directly with the root element.
    /// </summary>
    static XmlWriterSettings xmlWriterSettings = new XmlWriterSettings {
      Encoding = Encoding.UTF8,
      Indent = true,
      IndentChars = "\t",
      NewLineChars = "\r\n",
      NewLineHandling = NewLineHandling.None,
      OmitXmlDeclaration = true,
    };

    public DecisionTableXmlSerializer()
    {
    }

    public DecisionTable Deserialize(System.IO.Stream stream)
    {
      DecisionTable dt = null;
      var xmlAttributeOverrides = new XmlAttributeOverrides();
      var attrs = new XmlAttributes();
      attrs.XmlAttribute = new XmlAttributeAttribute("Key");
      xmlAttributeOverrides.Add(typeof(KeyValuePair<string,string>), "Key", attrs);
      var attrs2 = new XmlAttributes();
      attrs2.XmlAttribute = new XmlAttributeAttribute("Value");
      xmlAttributeOverrides.Add(typeof(KeyValuePair<string,string>), "Value", attrs2);
      XmlSerializer serializer = new XmlSerializer(typeof(DecisionTable), xmlAttributeOverrides);
      // Setting XmlResolver to null stops the reader from fetching external resources such as
      // external DTDs or entities.
      using(XmlTextReader reader = new XmlTextReader(stream) { XmlResolver = null })
      {
        dt = serializer.Deserialize(reader) as DecisionTable;
      }
      return dt;
    }

    public void Serialize(System.IO.Stream stream, DecisionTable decisionTable)
    {
      var xmlAttributeOverrides = new XmlAttributeOverrides();
      var attrs = new XmlAttributes();
      attrs.XmlAttribute = new XmlAttributeAttribute("Key");
      xmlAttributeOverrides.Add(typeof(KeyValuePair<string,string>), "Key", attrs);
      var attrs2 = new XmlAttributes();
      attrs2.XmlAttribute = new XmlAttributeAttribute("Value");
      xmlAttributeOverrides.Add(typeof(KeyValuePair<string,string>), "Value", attrs2);
      XmlSerializer serializer = new XmlSerializer(typeof(DecisionTable), xmlAttributeOverrides);
      // Disposing the writer flushes its buffered output into the stream.
      using(XmlWriter xmlWriter = XmlWriter.Create(stream, xmlWriterSettings))
      {
        serializer.Serialize(xmlWriter, decisionTable);
      }
    }
  }
}
