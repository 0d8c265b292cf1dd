/// <summary>
/// The recoil animation the player's model plays on a shot.
/// </summary>
public enum ERecoilAnimationType
{
    NONE,
    HARD_RECOIL
}
