/// <summary>
/// A weapon's extra data (flame, tesla, turret) that makes the affector its hits leave on an enemy.
/// </summary>
public interface IAdditionalData
{
    AffectorType GetAffectorType();

    BaseAffector CreateAffector(AIBehaviour beh);
}
