public enum EAdvanceType
{
    AdvanceAny,
    AdvanceForward,
    AdvanceRetreat
}
