public enum EGamePlayType
{
    GAMEPLAY_NORMAL,
    GAMEPLAY_SNIPER_VS_SNIPER
}
