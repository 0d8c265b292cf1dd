/// <summary>
/// The launch of a tesla coil's lightning.
/// </summary>
public class LightningProjectileLaunchParameters : WeaponDataProjectileLaunchParameters
{
}
