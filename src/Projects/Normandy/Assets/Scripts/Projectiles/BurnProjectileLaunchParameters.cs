/// <summary>
/// The burning a flamethrower's hit leaves on an enemy: its own damage and length, and its spreading (plague) to others.
/// </summary>
public class BurnProjectileLaunchParameters : SerializableProjectileLaunchParameters
{
    public float selfDamage;
    public float duration;
    public float aoe;
    public float plagueDamage;
    public float plagueDuration;
    public float plagueChance;
}
