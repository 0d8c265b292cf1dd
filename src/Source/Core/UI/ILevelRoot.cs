public interface ILevelRoot
{
    IBlocking[] Blockings { get; }

    MissionData LoadedMissionData { get; }
}
