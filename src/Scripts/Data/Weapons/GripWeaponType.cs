/// <summary>
/// How the player's model holds a weapon: the animation set its states pick.
/// </summary>
public enum GripWeaponType
{
    RIFLE,
    MACHINE_GUN,
    ROCKET_LAUNCHER
}
