/// <summary>
/// What the last mission played ended with: its data, whether it was won, and whether the end of its heroic event
/// was already shown.
/// </summary>
public class ProgressionStatistics
{
    public MissionData missionData;
    public bool Victory;
    public bool HeroicFinishShown;
}
