public enum EnemyAIType
{
    COMMON,
    SNIPER,
    VEHICLE_USER
}
