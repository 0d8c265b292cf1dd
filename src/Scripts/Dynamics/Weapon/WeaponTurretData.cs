/// <summary>
/// An empty additional-data type that reports no affector type and adds a plain BaseAffector
/// component.
/// </summary>
public class WeaponTurretData : IAdditionalData
{
    public WeaponTurretData()
    {
    }
    
    public AffectorType GetAffectorType()
    {
        return AffectorType.NONE;
    }

    public BaseAffector CreateAffector(AIBehaviour beh)
    {
        return beh.gameObject.AddComponent<BaseAffector>();
    }
}
