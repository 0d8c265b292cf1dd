/// <summary>
/// Marker type deriving from DesignDummy that adds no members of its own.
/// </summary>
public class AIHumanPatrolPoint : DesignDummy
{
}
