/// <summary>
/// An enemy soldier's rocket launcher (AIHUMAN_ROCKET_LAUNCHER items of ShooterWeapons.xml).
/// </summary>
public class AIBazookaHumanWeaponData : AIHumanWeaponData
{
}
