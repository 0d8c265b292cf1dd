/*
 * Turns a camera and human markers under this object into stored data on Awake, and uses that data
 * to stage a scene on demand. Collapse records the first camera's transform and field of view and
 * the markers' poses, then removes the markers. Show hands the camera data to CameraRoot, hides
 * the player model, spawns one enemy per stored pose and seats sitters in spawned tanks. Spawned
 * behaviours collect in a shared list until Hide parks and clears them and shows the player model
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class Mission3DObjective : MonoBehaviour
{
    public Transform _cameraBindPositionTransform;
    public float _cameraFOV;
    public List<TransformData> _humansTransformDatas = new List<TransformData>();

    List<AIBehaviour> _spawnedBehs = new List<AIBehaviour>();

    /// <summary>
    /// Collects every T on this object or its children, inactive ones included, and sorts them by
    /// name so that pose index i always maps to the same marker. The sort is by string, so Human_10
    /// comes before Human_2.
    /// </summary>
    List<TransformData> Children2CamerasTransformDatas<T>() where T : Component
    {
        List<T> tempComponents = new List<T>(gameObject.GetComponentsInChildren<T>(true));
        tempComponents.Sort((a, b) => a.name.CompareTo(b.name));
        
        var result = new List<TransformData>();

        foreach (var tempComponent in tempComponents)
            result.Add(new TransformData(tempComponent.transform));

        return result;
    }

    public void Awake()
    {
        Collapse();
    }

    public void Collapse()
    {
        // With one child or none, nothing is read or destroyed, and the serialized camera and pose
        // fields stay as they are.
        if (transform.childCount <= 1) return;

        // Takes the first camera found, inactive ones included. Its transform and FOV are read
        // before the component goes to DestroySafe.
        var t = gameObject.GetComponentsInChildren<Camera>(true)[0];

        _cameraBindPositionTransform = t.transform;
        _cameraFOV = t.fieldOfView;
        
        LevelBuilderUtility.DestroySafe(t);
        _humansTransformDatas = Children2CamerasTransformDatas<AIHuman3DObjective>();

        Utils.DestroyChildren<AIHuman3DObjective>(this);
    }

    public void Show(string[] enemyIds, string[] sitters)
    {
        PlayerRoot.HideModel();

        if (_cameraBindPositionTransform != null)
        {
            SingletonMonoBehaviour<CameraRoot>.Instance.SetCameraData(_cameraBindPositionTransform, _cameraFOV);

            if (_cameraBindPositionTransform.animation != null)
            {
                _cameraBindPositionTransform.animation.wrapMode = WrapMode.Loop;
                
                if (!_cameraBindPositionTransform.animation.isPlaying)
                    _cameraBindPositionTransform.animation.Play();
            }
        }

        // A null enemy list still sets the camera and hides the player, but spawns nothing.
        if (enemyIds == null) return;

        for (var i = 0; i < enemyIds.Length; ++i)
        {
            // Enemy ids beyond the number of stored poses are ignored.
            if (i < _humansTransformDatas.Count)
            {
                var beh = AIFactory.Spawn(enemyIds[i]);
                var td = _humansTransformDatas[i];

                beh.OnSpawn(null, null, new EnemySetting(), false);
                beh.transform.position = td.Position;
                beh.transform.rotation = td.Rotation;

                _spawnedBehs.Add(beh);

                if (beh as AITankBehaviour_Wrapper)
                {
                    // Without sitters the tank is still spawned and tracked; only its seats stay
                    // empty.
                    if (sitters == null) continue;

                    var tb = beh as AITankBehaviour_Wrapper;

                    tb.InitVehicleSlots();
                    tb.NeedSkipInitModel = true;

                    // Seats are filled per vehicle human slot, skipping slots that have no sitter
                    // id or no vehicle seat. Each sitter is looked up by the current region and
                    // its id, then put into the sit state for that slot.
                    for (var paramSlotIndx = 0; paramSlotIndx < tb.vehicleParameters.HumanSlots.Count; ++paramSlotIndx)
                    {
                        if (paramSlotIndx < sitters.Length)
                        {
                            if (paramSlotIndx < tb.VehicleSits.Count)
                            {
                                var sitterData = Singleton<AIConfiguration>.Instance.EnemyVehicleSitters.items.Find(
                                    s => s.RegionID == RegionsHelper.GetCurrentRegion() && s.SitterID == sitters[paramSlotIndx]);
                                beh = AIFactory.Spawn(sitterData.EnemyID);
                                beh.OnSpawn(null, null, new EnemySetting(sitterData), false);

                                (beh as AIHumanBehaviour_Wrapper).CurrentFP = tb.VehicleSits[paramSlotIndx];
                                (beh as AIHumanBehaviour_Wrapper).StateMachine.ChangeState(new Normandy.AIHuman.AIHumanState_SitIntoVehicle(tb.vehicleParameters.HumanSlots[paramSlotIndx]));

                                // Sitters are tracked as well, so Hide parks them along with their
                                // tank.
                                _spawnedBehs.Add(beh);
                            }
                        }
                    }
                }
            }
        }
    }

    public void Hide()
    {
        foreach (var beh in _spawnedBehs)
            beh.OnPark();

        // Clearing after parking lets the next Show start from an empty list.
        _spawnedBehs.Clear();

        PlayerRoot.ShowModel();
    }
}
