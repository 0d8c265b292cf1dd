/// <summary>
/// The lasting effect a hit leaves on an enemy.
/// </summary>
public enum AffectorType
{
    NONE,
    BURNING,
    STUN
}
