public enum EnemyTargetType
{
    COMMON_TARGET,
    RUNNING_TARGET,
    SPECIAL_TARGET
}
