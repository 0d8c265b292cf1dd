/// <summary>
/// The player's rocket launcher (ROCKET_LAUNCHER items of ShooterWeapons.xml).
/// </summary>
public class BazookaPlayerWeaponData : PlayerWeaponData
{
}
