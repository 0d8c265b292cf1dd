/// <summary>
/// The player's flamethrower (FLAMETHROWER items of ShooterWeapons.xml); its weaponFlameData sets enemies burning.
/// </summary>
public class FlamePlayerWeaponData : PlayerWeaponData
{
}
