using System;
using System.Xml.Serialization;

/// <summary>
/// A passed mission, as the save keeps it under "Level.Passed".
/// </summary>
[Serializable]
public class LevelProgressionInformation
{
    [XmlAttribute("MissionName")]
    public string MissionName;
}
