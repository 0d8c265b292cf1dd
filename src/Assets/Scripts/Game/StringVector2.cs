using System;
using System.Xml.Serialization;

/// <summary>
/// A pair of strings kept in the save (a grind mission's name and the mission that last stood in for it).
/// </summary>
[Serializable]
public class StringVector2
{
    [XmlAttribute("x")]
    public string x;

    [XmlAttribute("y")]
    public string y;

    public StringVector2()
    {
    }

    public StringVector2(string x, string y)
    {
        this.x = x;
        this.y = y;
    }
}
