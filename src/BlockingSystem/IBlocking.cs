using System.Collections.Generic;

public interface IBlocking
{
    AIHivemind Hivemind { get; }

    BlockingParams GetParameters();

    string GetDebugName();

    string GetGeneratedText();

    BlockingPointsController GetPointsController();

    BlockingSpawnersController GetSpawnersController();

    List<T> CollectTreeElements<T>() where T : class;

    List<EnemySetting> CollectEnemies(int blockingId);

    void InitByLoadedMissionData(MissionData loadedMissionData, int idx);

    void Launch();

    void Stop();

    void Prespawn();

    void HideCutscenes();

    bool WillWinBlocking(AIBehaviour aiBehaviour);
}
