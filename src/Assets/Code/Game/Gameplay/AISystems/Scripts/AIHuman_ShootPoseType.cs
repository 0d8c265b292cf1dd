public enum AIHuman_ShootPoseType
{
    PoseStanding,
    PoseSit,
    PoseSitLeft,
    PoseSitRight,
    PoseWalk
}
