using System.Xml.Serialization;

namespace Zenmetor.DecisionTable
{
  // One value of a decision table variant, <Entry Key="..." Value="..." />. (System's KeyValuePair, which the table
  // used, has read-only members that XmlSerializer leaves empty on .NET.)
  public class DataEntry
  {
    [XmlAttribute("Key")]
    public string Key;

    [XmlAttribute("Value")]
    public string Value;
  }
}
