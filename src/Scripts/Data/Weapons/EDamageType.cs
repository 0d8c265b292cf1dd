/// <summary>
/// What a weapon's damage is made of (a weapon's damageType in ShooterWeapons.xml, a vehicle gun's in Vehicles.xml).
/// </summary>
public enum EDamageType
{
    BULLET,
    EXPLOSION,
    FIRE,
    ELECTRICITY
}
