/// <summary>
/// The bullet camera of a machine gun's kill shot: while it runs the player keeps firing (State_SMGBulletCamera).
/// </summary>
public class SMGBulletCamera : RifleBulletCamera
{
}
