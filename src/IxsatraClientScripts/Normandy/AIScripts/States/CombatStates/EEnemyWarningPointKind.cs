public enum EEnemyWarningPointKind
{
    SNIPER,
    SNIPER_LATE
}
