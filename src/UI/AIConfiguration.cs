using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// The enemies' configuration: humans, vehicles and destructions, air planes and their groups, squads, vehicle
/// sitters and target names, read from Assets/Configs/XML; tunes the default prefabs of the AI factory by enemy id.
/// </summary>
public partial class AIConfiguration : Singleton<AIConfiguration>
{
    private const string AIR_PLANES_CONFIG = "Assets/Configs/XML/AirPlanes.xml";

    private HumansConfig _humansConfig;
    private VehiclesConfig _vehiclesConfig;
    private EnemiesConfig _enemiesConfig;
    private AirPlaneGroupsConfig _airPlaneGroupsConfig;
    private EnemyVehicleSitters _enemyVehicleSitters;
    private EnemyTargetNamesConfig _enemyTargetNamesConfig;
    private List<AIAirPlaneParameters> _airPlanes;
    private List<string> _destructionIDs;

    public HumansConfig HumansConfig
    {
        get { return _humansConfig ?? (_humansConfig = HumansConfig.LoadInstance() ?? new HumansConfig()); }
    }

    public VehiclesConfig VehiclesConfig
    {
        get { return _vehiclesConfig ?? (_vehiclesConfig = VehiclesConfig.LoadInstance() ?? new VehiclesConfig()); }
    }

    public EnemiesConfig EnemiesConfig
    {
        get { return _enemiesConfig ?? (_enemiesConfig = EnemiesConfig.LoadInstance() ?? new EnemiesConfig()); }
    }

    public AirPlaneGroupsConfig AirPlaneGroupsConfig
    {
        get { return _airPlaneGroupsConfig ?? (_airPlaneGroupsConfig = AirPlaneGroupsConfig.LoadInstance() ?? new AirPlaneGroupsConfig()); }
    }

    public EnemyVehicleSitters EnemyVehicleSitters
    {
        get { return _enemyVehicleSitters ?? (_enemyVehicleSitters = EnemyVehicleSitters.LoadInstance() ?? new EnemyVehicleSitters()); }
    }

    public EnemyTargetNamesConfig EnemyTargetNamesConfig
    {
        get { return _enemyTargetNamesConfig ?? (_enemyTargetNamesConfig = EnemyTargetNamesConfig.LoadInstance() ?? new EnemyTargetNamesConfig()); }
    }

    public List<AIAirPlaneParameters> AirPlanes
    {
        get { return _airPlanes ?? (_airPlanes = Utils.DeserializeObject<List<AIAirPlaneParameters>>(AIR_PLANES_CONFIG) ?? new List<AIAirPlaneParameters>()); }
    }

    /// <summary>
    /// The vehicles that are not driven (VehicleType false): cannons, bunkers and other destructible objects.
    /// </summary>
    public List<string> DestructionIDs
    {
        get
        {
            if (_destructionIDs == null)
            {
                _destructionIDs = new List<string>();
                foreach (VehicleParameters vehicle in VehiclesConfig.items)
                {
                    if (!vehicle.VehicleType)
                    {
                        _destructionIDs.Add(vehicle.VehicleID);
                    }
                }
            }
            return _destructionIDs;
        }
    }

    public AIHumanParameters GetHumanParameters(string enemyID)
    {
        return HumansConfig.GetParametersByHumanId(enemyID);
    }

    public VehicleParameters GetVehicleParameters(string enemyID)
    {
        return VehiclesConfig.GetParametersByVehicleId(enemyID);
    }

    public AIAirPlaneParameters GetAirPlaneParameters(string enemyID)
    {
        string region = RegionsHelper.GetCurrentRegion();
        AIAirPlaneParameters result = AirPlanes.Find(p => p.airPlaneId == enemyID && p.RegionID == region);
        return result ?? AirPlanes.Find(p => p.airPlaneId == enemyID);
    }

    // The squad's enemies of the current region; those of any region if the current one has none.
    public List<EnemySetting> GetSquad(string squadId)
    {
        string region = RegionsHelper.GetCurrentRegion();
        List<EnemySetting> squad = EnemiesConfig.items.FindAll(e => e.SquadId == squadId && e.RegionID == region);
        if (squad.Count == 0)
        {
            squad = EnemiesConfig.items.FindAll(e => e.SquadId == squadId);
        }
        return squad;
    }

    /// <summary>
    /// The localized name of the enemy that the setting spawns (byType: its kind, "soldiers", rather than its own name),
    /// from EnemyTargetNames.xml by the setting's target set and enemy id; the enemy id if none is given.
    /// </summary>
    public string GetTargetName(EnemySetting setting, bool plural, bool byType)
    {
        if (setting == null)
        {
            return string.Empty;
        }
        List<EnemyTargetName> names = EnemyTargetNamesConfig.items;
        EnemyTargetName name = names.Find(n => n.EnemyTargetSetID == setting.EnemyTargetNameID && n.EnemyID == setting.EnemyID);
        if (name == null && !string.IsNullOrEmpty(setting.EnemyTargetNameID))
        {
            name = names.Find(n => n.EnemyTargetSetID == setting.EnemyTargetNameID);
        }
        if (name == null)
        {
            name = names.Find(n => string.IsNullOrEmpty(n.EnemyTargetSetID) && n.EnemyID == setting.EnemyID);
        }
        if (name == null)
        {
            return setting.EnemyID ?? string.Empty;
        }
        string text = byType ? (plural ? name.EnemyTypePlural : name.EnemyType) : (plural ? name.EnemyNamePlural : name.EnemyName);
        return string.IsNullOrEmpty(text) ? setting.EnemyID : Strings.GetString(text);
    }

    /// <summary>
    /// Tunes the human prefab (DefaultHuman or DefaultAlly) for the enemy id before the factory copies it: the copies
    /// are named after the id and carry its parameters, scale and model.
    /// </summary>
    public void TuneAIHumanByParameters(GameObject prefab, string enemyID)
    {
        AIHumanParameters parameters = GetHumanParameters(enemyID);
        if (prefab == null || parameters == null)
        {
            return;
        }
        prefab.name = enemyID;
        Normandy.AIHuman.AIHumanBehaviour behaviour = prefab.GetComponent<Normandy.AIHuman.AIHumanBehaviour>();
        if (behaviour != null)
        {
            behaviour.Params = parameters;
            behaviour.Ally = enemyID.Contains("Ally");
        }
        float minScale = parameters.MinScaleInCentimeters > 0f ? parameters.MinScaleInCentimeters : 100f;
        float maxScale = parameters.MaxScaleInCentimeters > minScale ? parameters.MaxScaleInCentimeters : minScale;
        prefab.transform.localScale = Vector3.one * (Random.Range(minScale, maxScale) / 100f);
        AIAnimatedModel_Human model = prefab.GetComponentInChildren<AIAnimatedModel_Human>();
        if (model != null && !string.IsNullOrEmpty(parameters.modelName))
        {
            model.Model = LoadModel(parameters.modelName) ?? model.Model;
            if (!string.IsNullOrEmpty(parameters.destroyedModelName))
            {
                model.DestroyedModel = LoadModel(parameters.destroyedModelName);
            }
        }
    }

    /// <summary>
    /// Tunes the vehicle prefab (DefaultVehicle) for the enemy id: name, model, ally side and the weapons' owner.
    /// </summary>
    public void TuneVehicleByParameters(GameObject prefab, string enemyID)
    {
        VehicleParameters parameters = GetVehicleParameters(enemyID);
        if (prefab == null || parameters == null)
        {
            return;
        }
        prefab.name = enemyID;
        AITankModel model = prefab.GetComponent<AITankModel>();
        if (model != null)
        {
            model.Model = LoadModel(parameters.ModelPath) ?? model.Model;
            if (!string.IsNullOrEmpty(parameters.DestroyedModelPath))
            {
                model.DestroyedModel = LoadModel(parameters.DestroyedModelPath);
            }
        }
        AIBehaviour behaviour = prefab.GetComponent<AIBehaviour>();
        if (behaviour != null)
        {
            behaviour.Ally = parameters.Ally;
        }
        if (!string.IsNullOrEmpty(parameters.ExplosionModelPath))
        {
            Normandy.AITank.AITankBehaviour tank = prefab.GetComponent<Normandy.AITank.AITankBehaviour>();
            if (tank != null)
            {
                tank.Explosion = LoadModel(parameters.ExplosionModelPath);
            }
        }
    }

    /// <summary>
    /// Makes the holder of a destruction's model (the factory's new object) a destructible enemy of the id.
    /// </summary>
    public void TuneDestructionByParameters(GameObject holder, string enemyID)
    {
        VehicleParameters parameters = GetVehicleParameters(enemyID);
        if (holder == null || parameters == null)
        {
            return;
        }
        holder.name = enemyID + "(Clone)";
        AIDestructionBehaviour destruction = holder.GetOrAddComponent<AIDestructionBehaviour>();
        destruction.Destructions = DestructionLevels(holder.transform, parameters.MaxHealth);
        destruction.SetHealth(parameters.MaxHealth);
        destruction.ExplosionRadius = parameters.ExplosionRadius;
        destruction.ExplosionDamage = parameters.ExplosionDamage;
        destruction.HintUpPosition = parameters.HintUpPosition;
        destruction.Ally = parameters.Ally;
        if (!string.IsNullOrEmpty(parameters.ExplosionModelPath))
        {
            destruction.AnihilateEffect = LoadModel(parameters.ExplosionModelPath);
        }
    }

    /// <summary>
    /// Tunes the air plane prefab (the class named in the air plane's config) for the enemy id.
    /// </summary>
    public void TuneAIAirPlaneParameters(GameObject prefab, string enemyID)
    {
        AIAirPlaneParameters parameters = GetAirPlaneParameters(enemyID);
        if (prefab == null || parameters == null)
        {
            return;
        }
        prefab.name = enemyID;
        AIAirPlaneBase plane = prefab.GetComponent<AIAirPlaneBase>();
        if (plane != null)
        {
            plane.MaxHealth = parameters.Health;
            plane.MaxSpeed = parameters.Speed;
        }
        AIAirPlaneModel model = prefab.GetComponent<AIAirPlaneModel>();
        if (model != null)
        {
            model.Model = LoadModel(parameters.ModelPath) ?? model.Model;
            if (!string.IsNullOrEmpty(parameters.DestroyedModelPath))
            {
                model.DestroyedModel = LoadModel(parameters.DestroyedModelPath);
            }
        }
        AIAirPlaneBomber bomber = plane as AIAirPlaneBomber;
        if (bomber != null && parameters.LengthFlight > 0f)
        {
            bomber.LengthFlight = parameters.LengthFlight;
        }
        AIAirPlaneFighter fighter = plane as AIAirPlaneFighter;
        if (fighter != null && parameters.LengthFlight > 0f)
        {
            fighter.LengthFlight = parameters.LengthFlight;
        }
    }

    // The model's parts damage_01, damage_02 ... damage_NN break in turn as the health falls: part k when it is down
    // to (N - k) / N of the most.
    private static LevelOfDestruction[] DestructionLevels(Transform model, float maxHealth)
    {
        List<LevelOfDestruction> levels = new List<LevelOfDestruction>();
        for (int k = 1; Utils.FindTransform(model, "damage_" + k.ToString("00"), true) != null; k++)
        {
            LevelOfDestruction level = new LevelOfDestruction();
            level.CoverPartName = "damage_" + k.ToString("00");
            levels.Add(level);
        }
        for (int k = 0; k < levels.Count; k++)
        {
            levels[k].MinHealth = maxHealth * (levels.Count - 1 - k) / levels.Count;
        }
        return levels.ToArray();
    }

    private static GameObject LoadModel(string path)
    {
        return string.IsNullOrEmpty(path) ? null : ResourcesManager.Load<GameObject>(path);
    }
}
