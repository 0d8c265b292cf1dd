/*
 * Lays out the planes of a group in a formation by moving the spawner's own transform before each
 * spawn. The base spawn coroutine calls PrepareBeforeSpawning once per setting, after the AI is
 * created and before it is placed at transform.position. The position is rebuilt each time from
 * the Awake position plus row and column offsets. Row and column indices restart whenever the
 * group id (EnemyAI) changes, and then advance according to the group's shape.
 */
using UnityEngine;

public class AIGroupAirPlaneSpawner : AISpawnObject
{
    private Vector3 _basePosition;
    private string _lastGroupId;
    private int _lineIndex;
    private int _planeInLine;
    private float _baseDelayBetweenSpawns;

    protected override void Awake()
    {
        _basePosition = transform.position;
        _baseDelayBetweenSpawns = DelayBetweenSpawns;
        base.Awake();
    }

    public override void PrepareBeforeSpawning(EnemySetting setting, EnemySetting nextSetting)
    {
        if (_lastGroupId != setting.EnemyAI)
        {
            _lineIndex = 0;
            _planeInLine = 0;
            _lastGroupId = setting.EnemyAI;
        }
        // The configured delay is used only when the next setting starts a different group. Planes
        // of the same group, and the last plane, get no pause.
        DelayBetweenSpawns = nextSetting == null || _lastGroupId == nextSetting.EnemyAI ? 0.0f : _baseDelayBetweenSpawns;
        AirPlaneGroup airPlaneGroup = Singleton<AIConfiguration>.Instance.AirPlaneGroupsConfig.items.Find(g => g.groupId == setting.EnemyAI);
        // The column step points to the left of forward (-90 degrees about up). The row step is
        // forward turned 150 degrees, which points mostly backward. Both steps are scaled by
        // PlaneInterval.
        Vector3 vector3_1 = Quaternion.AngleAxis(-90f, Vector3.up) * Quaternion.identity * transform.forward * airPlaneGroup.PlaneInterval;
        Vector3 vector3_2 = Quaternion.AngleAxis(150f, Vector3.up) * (Quaternion.identity  * transform.forward * airPlaneGroup.PlaneInterval);
        transform.position = _basePosition + _lineIndex * vector3_2 + _planeInLine * vector3_1;
        switch (airPlaneGroup.ShapeGroup)
        {
            case GroupShape.LineAngle:
                ++_lineIndex;
                break;
            case GroupShape.Line:
                ++_planeInLine;
                break;
            // Each row is one plane longer than the one before it. Trace from (row 0, col 0):
            // place, col becomes 1 and 1 > 0 starts row 1. Then (1,0) and (1,1) are placed, then
            // row 2 begins. Rows come out as 1, 2, 3 planes.
            case GroupShape.Wedge:
                if (_planeInLine <= _lineIndex)
                    ++_planeInLine;
                if (_planeInLine <= _lineIndex)
                    break;
                ++_lineIndex;
                _planeInLine = 0;
                break;
        }
        // The navigation object is loaded only if none exists yet.
        if (AIAirPlaneNavigation.Exists())
            return;
        ResourcesManager.LoadAndInstantiateAsset<GameObject>("Enemies/AirplaneNavigation");
    }
}
