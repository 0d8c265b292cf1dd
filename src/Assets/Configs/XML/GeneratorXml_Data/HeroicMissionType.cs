/// <summary>
/// The kind of a heroic event: its missions are daily heroics or elite heroics.
/// </summary>
public enum HeroicMissionType
{
    DAILY,
    ELITE
}
