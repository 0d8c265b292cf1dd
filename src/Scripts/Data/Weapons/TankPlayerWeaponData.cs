/// <summary>
/// The player's tank gun (TANK items of ShooterWeapons.xml): the tank model holds it, so no face flashes.
/// </summary>
public class TankPlayerWeaponData : PlayerWeaponData
{
    public override string FaceFlash
    {
        get { return null; }
    }
}
