/*
 * XML data model of a decision table. It holds named variants carrying data entries, and rules
 * whose condition compares a key against a string value and lists from/to transitions. It also
 * holds options with an optional random seed. The Xml* attributes fix the element and attribute
 * names used when reading and writing it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Zenmetor.DecisionTable
{
  [XmlType("DecisionTable")]
  public class DecisionTable
  {
    [XmlArray("Variants")]
    public List<Variant> variants;
    [XmlArray("Rules")]
    public List<Rule> rules;
    [XmlElement("Options")]
    public Options options;

    [XmlType("Variant")]
    public class Variant
    {
      [XmlAttribute("Id")]
      public string id;
      [XmlArray("Data"), XmlArrayItem("Entry")]
      public List<DataEntry> data;
    }
    [XmlType("Condition")]
    public class Condition
    {
      [XmlType("Operator")]
      public enum Operator
      {
        /// <summary>
        /// Unknown is the enum's default value, so an operator that is never set reads as Unknown.
        /// </summary>
        Unknown,
        Equal,
        Larger,
        LargerOrEqual,
        Less,
        LessOrEqual,
        NotEqual
      }
      [XmlAttribute("Key")]
      public string lhsName;
      [XmlAttribute("Operator")]
      public Operator op;
      [XmlAttribute("Value")]
      public string rhs;
    }
    [XmlType("Transition")]
    public class Transition
    {
      [XmlAttribute("From")]
      public string from;
      [XmlAttribute("To")]
      public string to;
    }
    [XmlType("Rule")]
    public class Rule
    {
      [XmlElement("Condition")]
      public Condition condition;
      [XmlArrayAttribute("Transitions")]
      [XmlArrayItem("Transition")]
      public List<Transition> transitions;
    }
    [XmlType("Options")]
    public class Options
    {
      /// <summary>
      /// The seed is nullable, so a missing RandomSeed element leaves it null.
      /// </summary>
      [XmlElement("RandomSeed")]
      public int? seed;
    }
  }
}
