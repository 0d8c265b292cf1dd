/// <summary>
/// The player's grenade: its damage and radii against people and against tanks (the consumables config's GRENADE).
/// </summary>
public class PlayerGrenadeData
{
    public float Damage;
    public float DamageRadius;
    public float TankDamage;
    public float TankDamageRadius;
}
