using System.Collections.Generic;
using Normandy.AIHuman;
using Normandy.AITank;
using UnityEngine;

/// <summary>
/// The common mind of a blocking's enemies: who is alive, which firepoints are taken, and the tickets that limit how
/// many soldiers may at once shoot, advance, charge, throw grenades, man a stationary gun or sit into a vehicle, and
/// how many tanks may fire. The limits and the damage and health multipliers come from the current period of the
/// mission's hivemind (Hivemind.xml); the periods follow each other by their durations, the last one stays.
/// Peace time (StartPeaceTime .. FinishPeaceTime) keeps soldiers calm; when it ends they are afraid for a while.
/// </summary>
public class AIHivemind : MonoBehaviour
{
    private const string DEFAULT_HIVEMIND = "Default";

    private static HivemindConfig _config;

    // Info of a granted tank shot (gun or machinegun).
    public class TankShotGunInfo
    {
        public AITankBehaviour Tank;
        public float Time;
    }

    // Where a charging soldier runs to: the player.
    public class ChargeInfo
    {
        public Transform target_transform;
    }

    // Where a soldier throws a grenade: the player's position.
    public class GrenadeThrowInfo
    {
        public Vector3 target_position;
    }

    private enum Ticket
    {
        Shooting,
        Advance,
        Charge,
        Grenade,
        StationaryGun,
        SitIntoVehicle,
        TankShotGun,
        TankShotMachinegun
    }

    private BlockingPointsController _points;
    private BlockingSpawnersController _spawners;
    private bool _severalVantagePoints;
    private readonly List<HivemindPeriod> _periods = new List<HivemindPeriod>();
    private int _periodIndex;
    private float _periodTime;

    private readonly List<AIHumanBehaviour> _livingHumans = new List<AIHumanBehaviour>();
    private readonly List<AITankBehaviour> _livingTanks = new List<AITankBehaviour>();
    private int _spawnedTanksCount;
    private readonly List<AIHumanFirePoint_Base> _vehicleFirePoints = new List<AIHumanFirePoint_Base>();

    private readonly Dictionary<Ticket, List<AIBehaviour>> _tickets = new Dictionary<Ticket, List<AIBehaviour>>();
    private readonly Dictionary<Ticket, float> _lastGrantTime = new Dictionary<Ticket, float>();
    private readonly List<AITankBehaviour> _tankShotGunQueue = new List<AITankBehaviour>();
    private readonly List<AITankBehaviour> _tankShotMachinegunQueue = new List<AITankBehaviour>();
    private readonly Dictionary<AIBehaviour, int> _officerSpawns = new Dictionary<AIBehaviour, int>();

    private bool _peaceTime;
    private float _afraidTime;
    private float _afraidUntil = -1f;

    public static HivemindConfig Config
    {
        get
        {
            if (_config == null)
            {
                _config = HivemindConfig.LoadInstance() ?? new HivemindConfig();
            }
            return _config;
        }
    }

    // ----- set up -----

    private void Awake()
    {
        GameMessenger.Subscribe(GameMessenger.Messages.AISpawned, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AIPrespawned, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AIDied, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AIParked, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AIEscape, this);
        GameMessenger.Subscribe(GameMessenger.Messages.StartPeaceTime, this);
        GameMessenger.Subscribe(GameMessenger.Messages.FinishPeaceTime, this);
    }

    private void OnDestroy()
    {
        GameMessenger.Unsubscribe(GameMessenger.Messages.AISpawned, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIPrespawned, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIDied, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIParked, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIEscape, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.StartPeaceTime, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.FinishPeaceTime, this);
    }

    /// <summary>
    /// points, spawners: the blocking's; hivemind: the mission's set of periods in Hivemind.xml (Default if none);
    /// severalVantagePoints: the player moves between vantage points in this blocking (a sniper duel can run).
    /// </summary>
    public void Init(BlockingPointsController points, BlockingSpawnersController spawners, string hivemind, bool severalVantagePoints)
    {
        _points = points ?? new BlockingPointsController();
        _spawners = spawners ?? new BlockingSpawnersController();
        _severalVantagePoints = severalVantagePoints;
        _periods.Clear();
        string setName = string.IsNullOrEmpty(hivemind) ? DEFAULT_HIVEMIND : hivemind;
        _periods.AddRange(Config.periods.FindAll(p => p.name == setName));
        if (_periods.Count == 0)
        {
            _periods.AddRange(Config.periods.FindAll(p => p.name == DEFAULT_HIVEMIND));
        }
        if (_periods.Count == 0)
        {
            Debug.LogWarning("AIHivemind: no periods for " + setName + ", nothing is allowed");
            _periods.Add(new HivemindPeriod());
        }
        _periodIndex = 0;
        _periodTime = 0f;
        foreach (Ticket ticket in System.Enum.GetValues(typeof(Ticket)))
        {
            _tickets[ticket] = new List<AIBehaviour>();
        }
        _lastGrantTime.Clear();
    }

    private void Update()
    {
        _periodTime += Time.deltaTime;
        while (_periodIndex < _periods.Count - 1 && _periodTime >= _periods[_periodIndex].Duration)
        {
            _periodTime -= _periods[_periodIndex].Duration;
            _periodIndex++;
        }
    }

    public HivemindPeriod CurrentPeriod
    {
        get { return _periods.Count > 0 ? _periods[_periodIndex] : new HivemindPeriod(); }
    }

    // ----- living lists -----

    public List<AIHumanBehaviour> AllLivingHumans
    {
        get
        {
            _livingHumans.RemoveAll(h => h == null || !h.IsAlive);
            return _livingHumans;
        }
    }

    public List<AITankBehaviour> AllLivingTanks
    {
        get
        {
            _livingTanks.RemoveAll(t => t == null || !t.IsAlive);
            return _livingTanks;
        }
    }

    public int AllSpawnedTanksCount
    {
        get { return _spawnedTanksCount; }
    }

    private bool IsMine(AIBehaviour beh)
    {
        Component blocking = beh != null ? beh.ParentBlocking as Component : null;
        return blocking != null && blocking.gameObject == gameObject;
    }

    private void OnAISpawned(AIBehaviour beh)
    {
        if (!IsMine(beh))
        {
            return;
        }
        AIHumanBehaviour human = beh as AIHumanBehaviour;
        if (human != null && !_livingHumans.Contains(human))
        {
            _livingHumans.Add(human);
        }
        AITankBehaviour tank = beh as AITankBehaviour;
        if (tank != null && !_livingTanks.Contains(tank))
        {
            _livingTanks.Add(tank);
            _spawnedTanksCount++;
        }
    }

    private void OnAIPrespawned(AIBehaviour beh)
    {
        OnAISpawned(beh);
    }

    private void OnAIDied(AIBehaviour beh)
    {
        Forget(beh);
    }

    private void OnAIParked(AIBehaviour beh)
    {
        Forget(beh);
    }

    private void OnAIEscape(AIBehaviour beh)
    {
        Forget(beh);
    }

    private void Forget(AIBehaviour beh)
    {
        AIHumanBehaviour human = beh as AIHumanBehaviour;
        if (human != null)
        {
            _livingHumans.Remove(human);
        }
        AITankBehaviour tank = beh as AITankBehaviour;
        if (tank != null)
        {
            _livingTanks.Remove(tank);
            _tankShotGunQueue.Remove(tank);
            _tankShotMachinegunQueue.Remove(tank);
        }
        ReleaseAllTickets(beh);
        _officerSpawns.Remove(beh);
    }

    private int LivingEnemiesCount
    {
        get { return AllLivingHumans.FindAll(h => !h.Ally).Count; }
    }

    // ----- peace time -----

    public bool PeaceTime
    {
        get { return _peaceTime; }
    }

    // Seconds the soldiers going to fight are still afraid after the peace time ended.
    public float TimeToAfraid
    {
        get { return _peaceTime ? 0f : Mathf.Max(0f, _afraidUntil - Time.time); }
    }

    private void OnStartPeaceTime(float timeToAfraid)
    {
        _peaceTime = true;
        _afraidTime = timeToAfraid;
    }

    private void OnFinishPeaceTime()
    {
        if (!_peaceTime)
        {
            return;
        }
        _peaceTime = false;
        _afraidUntil = Time.time + _afraidTime;
    }

    /// <summary>
    /// An enemy of the blocking was hurt: a shot in peace time ends it.
    /// </summary>
    public void EnemyGetDamage(HitDescriptor hitDescriptor, float damage)
    {
        if (_peaceTime && damage > 0f)
        {
            GameMessenger.Send(GameMessenger.Messages.FinishPeaceTime);
        }
    }

    // ----- multipliers -----

    public float CurrentDamageMultiplier
    {
        get { return CurrentPeriod.DamageMultiplier; }
    }

    public float CurrentHPMultiplier
    {
        get { return CurrentPeriod.HPMultiplier; }
    }

    public float CurrentTankGunDamageMultiplierVehicles
    {
        get { return CurrentPeriod.TankGunDamageMultiplierVehicles; }
    }

    public float CurrentMachineGunDamageMultiplierVehicles
    {
        get { return CurrentPeriod.MachineGunDamageMultiplierVehicles; }
    }

    public float CurrentHPMultiplierVehicles
    {
        get { return CurrentPeriod.HPMultiplierVehicles; }
    }

    public float SpeechDelay
    {
        get { return Random.Range(Config.MinSpeechDelay, Config.MaxSpeechDelay); }
    }

    // Tanks on the move may fire once the peace time is over.
    public bool ConvoyCanAttack
    {
        get { return !_peaceTime; }
    }

    // ----- tickets -----

    private int TicketLimit(Ticket ticket)
    {
        HivemindPeriod period = CurrentPeriod;
        switch (ticket)
        {
            case Ticket.Shooting: return period.ShootingTickets;
            case Ticket.Advance: return period.AdvancementTickets;
            case Ticket.Charge: return period.ChargeTickets;
            case Ticket.Grenade: return period.GrenadeTickets;
            case Ticket.StationaryGun: return period.StationaryGunTickets;
            case Ticket.SitIntoVehicle: return period.SitIntoVehicleTickets;
            case Ticket.TankShotGun: return period.TankShotGunTickets;
            default: return period.TankShotMachinegunTickets;
        }
    }

    private float TicketInterval(Ticket ticket)
    {
        HivemindPeriod period = CurrentPeriod;
        switch (ticket)
        {
            case Ticket.Charge: return period.MinChargeInterval;
            case Ticket.Grenade: return period.MinGrenadeInterval;
            case Ticket.TankShotGun: return period.MinTankShotGunInterval;
            case Ticket.TankShotMachinegun: return period.MinTankShotMachinegunInterval;
            default: return 0f;
        }
    }

    private List<AIBehaviour> Holders(Ticket ticket)
    {
        List<AIBehaviour> holders;
        if (!_tickets.TryGetValue(ticket, out holders))
        {
            holders = new List<AIBehaviour>();
            _tickets[ticket] = holders;
        }
        holders.RemoveAll(h => h == null);
        return holders;
    }

    // A holder keeps its ticket; a new one is granted while fewer than the period's limit are out and the kind's
    // least interval since the last grant has passed.
    private bool RetrieveTicket(Ticket ticket, AIBehaviour beh)
    {
        List<AIBehaviour> holders = Holders(ticket);
        if (holders.Contains(beh))
        {
            return true;
        }
        if (holders.Count >= TicketLimit(ticket))
        {
            return false;
        }
        float last;
        if (_lastGrantTime.TryGetValue(ticket, out last) && Time.time - last < TicketInterval(ticket))
        {
            return false;
        }
        holders.Add(beh);
        _lastGrantTime[ticket] = Time.time;
        return true;
    }

    private void ReleaseTicket(Ticket ticket, AIBehaviour beh)
    {
        Holders(ticket).Remove(beh);
    }

    public void ReleaseShootingTicket(AIBehaviour beh)
    {
        ReleaseTicket(Ticket.Shooting, beh);
    }

    public void ReleaseAdvanceTicket(AIBehaviour beh)
    {
        ReleaseTicket(Ticket.Advance, beh);
    }

    public void ReleaseChargeTicket(AIBehaviour beh)
    {
        ReleaseTicket(Ticket.Charge, beh);
    }

    public void ReleaseGrenadeTicket(AIBehaviour beh)
    {
        ReleaseTicket(Ticket.Grenade, beh);
    }

    public void ReleaseSitIntoVehicleTicket(AIBehaviour beh)
    {
        ReleaseTicket(Ticket.SitIntoVehicle, beh);
    }

    public void ReleaseAllTickets(AIBehaviour beh)
    {
        foreach (Ticket ticket in System.Enum.GetValues(typeof(Ticket)))
        {
            ReleaseTicket(ticket, beh);
        }
    }

    // ----- firepoints -----

    public void RegisterFirePoints(List<AIHumanFirePoint_Base> firePoints)
    {
        foreach (AIHumanFirePoint_Base fp in firePoints)
        {
            if (fp != null && !_vehicleFirePoints.Contains(fp))
            {
                _vehicleFirePoints.Add(fp);
            }
        }
    }

    public void UnregisterFirePoints(List<AIHumanFirePoint_Base> firePoints)
    {
        foreach (AIHumanFirePoint_Base fp in firePoints)
        {
            _vehicleFirePoints.Remove(fp);
        }
    }

    public void ReleaseFirepoint(AIHumanFirePoint_Base fp)
    {
        if (fp != null)
        {
            fp.Occupier = null;
            ReleaseTicketsOf(fp);
        }
    }

    private void ReleaseTicketsOf(AIHumanFirePoint_Base fp)
    {
        if (fp is AIHumanFirePoint_StationaryGun)
        {
            Holders(Ticket.StationaryGun).RemoveAll(h => (h as AIHumanBehaviour) != null && ((AIHumanBehaviour)h).CurrentFP == fp);
        }
    }

    private List<AIHumanFirePoint_Base> AllFirePoints
    {
        get
        {
            List<AIHumanFirePoint_Base> all = new List<AIHumanFirePoint_Base>(_points.FirePoints);
            all.AddRange(_vehicleFirePoints);
            all.RemoveAll(fp => fp == null);
            return all;
        }
    }

    private static EGamePlayType GameplayType
    {
        get { return LevelRoot.Exists ? LevelRoot.Instance.GameplayType : EGamePlayType.GAMEPLAY_NORMAL; }
    }

    private bool IsFree(AIHumanFirePoint_Base fp, AIHumanBehaviour beh)
    {
        return (fp.Occupier == null || fp.Occupier == beh) && fp.Usable && fp.Temperature <= Config.FPTemperatureSensitivity;
    }

    // The firepoints a soldier may go to: those of its spawner's node if it owns some, else those reachable from the
    // spawner while it has no firepoint yet, else all of the blocking; of its side and of the mission's gameplay.
    private List<AIHumanFirePoint_Base> CandidateFirePoints(AIHumanBehaviour beh)
    {
        List<AIHumanFirePoint_Base> candidates;
        AIHumanSpawner spawner = beh.ParentSpawner;
        if (spawner != null && spawner.FPs != null && spawner.FPs.Count > 0)
        {
            candidates = new List<AIHumanFirePoint_Base>(spawner.FPs);
        }
        else if (beh.CurrentFP == null && spawner != null && spawner.ReachableFirepoints != null && spawner.ReachableFirepoints.Count > 0)
        {
            candidates = new List<AIHumanFirePoint_Base>();
            foreach (AIHumanDummyPath path in spawner.ReachableFirepoints)
            {
                AIHumanFirePoint_Base fp = path.dummy as AIHumanFirePoint_Base;
                if (fp != null)
                {
                    candidates.Add(fp);
                }
            }
        }
        else
        {
            candidates = AllFirePoints;
        }
        EGamePlayType gameplay = GameplayType;
        bool vehicleUser = beh.EnemyAIType == EnemyAIType.VEHICLE_USER;
        bool stationaryGuns = beh.Params != null && beh.Params.stationaryGunShootingParameters != null && beh.Params.stationaryGunShootingParameters.DoShootingWithStationaryGun;
        candidates.RemoveAll(fp => fp == null || fp == beh.CurrentFP || fp.Ally != beh.Ally || fp.AllowedGameplayMode != gameplay || !IsFree(fp, beh)
            || (fp is AIHumanFirePoint_VehicleSit) != vehicleUser
            || (fp is AIHumanFirePoint_StationaryGun && !stationaryGuns));
        return candidates;
    }

    // Whether the soldier at his firepoint moves on by his own choice: once he has shot his least shooting sequences
    // there, by his advance probability.
    private static bool WantsToAdvance(AIHumanBehaviour beh)
    {
        int done = beh.ShootingParameters != null ? beh.ShootingParameters.ShootingSequencesCounter : 0;
        int least = beh.ShootingParameters != null && beh.ShootingParameters.FirepointLoopParams != null ? beh.ShootingParameters.FirepointLoopParams.MinShootingSequences : 0;
        float probability = beh.Params != null && beh.Params.advanceActionParameter != null ? beh.Params.advanceActionParameter.DoAdvanceProbability : 0f;
        return done >= least && Random.value < probability;
    }

    /// <summary>
    /// A firepoint for the soldier to run to, taken for it (null if he stays or none is free or no advance ticket is
    /// left when useTicket). A soldier without a firepoint of his own (none yet, or his was taken or became unusable)
    /// always looks for one; one at his firepoint moves on to retreat (fewer friends alive than his
    /// RetreatIfLessFriendsThan: to a firepoint farther from the player) or by his own choice (WantsToAdvance). The
    /// choice follows his SelectingFPParameters: a short, near or cross run by their probabilities.
    /// </summary>
    public AIHumanFirePoint_Base RetrieveAdvanceFirepoint(AIHumanBehaviour beh, out EAdvanceType advanceType, bool useTicket = true)
    {
        advanceType = EAdvanceType.AdvanceAny;
        if (beh == null)
        {
            return null;
        }
        Vector3 from = beh.transform.position;
        Vector3 player = PlayerRoot.Position;
        SelectingFPParameters selecting = beh.Params != null ? beh.Params.selectingFPParameters : null;
        bool retreat = !beh.Ally && selecting != null && LivingEnemiesCount < selecting.RetreatIfLessFriendsThan;
        bool atOwnFirepoint = beh.CurrentFP != null && beh.CurrentFP.Occupier == beh && beh.CurrentFP.Usable;
        if (atOwnFirepoint && !retreat && !WantsToAdvance(beh))
        {
            return null;
        }
        List<AIHumanFirePoint_Base> candidates = CandidateFirePoints(beh);
        if (retreat)
        {
            float ownDepth = Vector3.Distance(from, player);
            List<AIHumanFirePoint_Base> farther = candidates.FindAll(fp => Vector3.Distance(fp.transform.position, player) > ownDepth);
            if (farther.Count > 0 || atOwnFirepoint)
            {
                candidates = farther;
            }
        }
        if (candidates.Count == 0)
        {
            return null;
        }
        AIHumanFirePoint_Base chosen = ChooseByDistance(candidates, from, selecting);
        if (chosen == null)
        {
            return null;
        }
        if (useTicket && !RetrieveTicket(Ticket.Advance, beh))
        {
            return null;
        }
        if (chosen is AIHumanFirePoint_StationaryGun && !RetrieveTicket(Ticket.StationaryGun, beh))
        {
            if (useTicket)
            {
                ReleaseTicket(Ticket.Advance, beh);
            }
            return null;
        }
        if (beh.CurrentFP != null || beh.ParentSpawner != null)
        {
            float before = Vector3.Distance(from, player);
            float after = Vector3.Distance(chosen.transform.position, player);
            advanceType = after < before ? EAdvanceType.AdvanceForward : EAdvanceType.AdvanceRetreat;
        }
        chosen.Occupier = beh;
        return chosen;
    }

    private static AIHumanFirePoint_Base ChooseByDistance(List<AIHumanFirePoint_Base> candidates, Vector3 from, SelectingFPParameters selecting)
    {
        if (selecting != null)
        {
            List<AIHumanFirePoint_Base> shortRun = candidates.FindAll(fp => Vector3.Distance(from, fp.transform.position) <= selecting.ShortMaxDistance);
            List<AIHumanFirePoint_Base> nearRun = candidates.FindAll(fp => Vector3.Distance(from, fp.transform.position) > selecting.ShortMaxDistance && Vector3.Distance(from, fp.transform.position) <= selecting.NearMaxDistance);
            List<AIHumanFirePoint_Base> crossRun = candidates.FindAll(fp => Vector3.Distance(from, fp.transform.position) >= selecting.CrossMinDistance && Vector3.Distance(from, fp.transform.position) <= selecting.CrossMaxDistance);
            float shortWeight = shortRun.Count > 0 ? selecting.ShortProbability : 0f;
            float nearWeight = nearRun.Count > 0 ? selecting.NearProbability : 0f;
            float crossWeight = crossRun.Count > 0 ? selecting.CrossProbability : 0f;
            float total = shortWeight + nearWeight + crossWeight;
            if (total > 0f)
            {
                float pick = Random.value * total;
                List<AIHumanFirePoint_Base> band = pick < shortWeight ? shortRun : pick < shortWeight + nearWeight ? nearRun : crossRun;
                return band[Random.Range(0, band.Count)];
            }
        }
        AIHumanFirePoint_Base nearest = null;
        float best = float.PositiveInfinity;
        foreach (AIHumanFirePoint_Base fp in candidates)
        {
            float d = Vector3.Distance(from, fp.transform.position);
            if (d < best)
            {
                best = d;
                nearest = fp;
            }
        }
        return nearest;
    }

    // ----- sniper duel -----

    private List<AIHumanFirePoint_Base> SniperFirePoints(AIHumanBehaviour beh)
    {
        return AllFirePoints.FindAll(fp => fp.AllowedGameplayMode == EGamePlayType.GAMEPLAY_SNIPER_VS_SNIPER && IsFree(fp, beh));
    }

    public bool SniperVSSniperCanBeRun()
    {
        return _severalVantagePoints && GameplayType == EGamePlayType.GAMEPLAY_SNIPER_VS_SNIPER
            && AllFirePoints.Exists(fp => fp.AllowedGameplayMode == EGamePlayType.GAMEPLAY_SNIPER_VS_SNIPER && fp.Occupier == null && fp.Usable);
    }

    /// <summary>
    /// Another free sniper firepoint for the sniper (its own if it has no other), taken for it.
    /// </summary>
    public AIHumanFirePoint_Base RetrieveSniperFirepoint(AIHumanBehaviour beh)
    {
        List<AIHumanFirePoint_Base> free = SniperFirePoints(beh);
        free.Remove(beh.CurrentFP);
        AIHumanFirePoint_Base chosen = free.Count > 0 ? free[Random.Range(0, free.Count)] : beh.CurrentFP;
        if (chosen != null)
        {
            chosen.Occupier = beh;
        }
        return chosen;
    }

    // ----- actions -----

    /// <summary>
    /// What the soldier shoots at in its next shooting sequence: an enemy soldier shoots at the player (by the
    /// weapon's probability, or whenever there is no ally) or at a living ally; an ally at the living enemies. Null if
    /// there is nothing to shoot at or (useTicket: the enemies) no shooting ticket is left.
    /// </summary>
    public List<AITarget> RetrieveShootingPoints(AIHumanBehaviour beh, bool useTicket, bool playerOnly = false)
    {
        List<AITarget> result = new List<AITarget>();
        List<System.Func<TargetInfo>> aims = new List<System.Func<TargetInfo>>();
        bool player = false;
        if (!beh.Ally)
        {
            List<AIHumanBehaviour> allies = AllLivingHumans.FindAll(h => h.Ally && h.StateMachine != null && h.StateMachine.IsValidAITarget);
            float playerProbability = beh.ShootingParameters != null && beh.ShootingParameters.FirepointLoopParams != null ? beh.ShootingParameters.FirepointLoopParams.ChoosePlayerAsTargetProbability : 1f;
            bool playerReady = !PlayerRoot.PointThatEnemyWillAim().notReady;
            if (playerReady && (playerOnly || allies.Count == 0 || Random.value < playerProbability))
            {
                aims.Add(PlayerRoot.PointThatEnemyWillAim);
                player = true;
            }
            else if (!playerOnly && allies.Count > 0)
            {
                aims.Add(allies[Random.Range(0, allies.Count)].PointThatEnemyWillAim);
            }
        }
        else
        {
            List<AIBehaviour> enemies = new List<AIBehaviour>();
            enemies.AddRange(AllLivingHumans.FindAll(h => !h.Ally && h.StateMachine != null && h.StateMachine.IsValidAITarget));
            enemies.AddRange(AllLivingTanks.FindAll(t => !t.Ally && t.Activated));
            if (enemies.Count > 0)
            {
                aims.Add(enemies[Random.Range(0, enemies.Count)].PointThatEnemyWillAim);
            }
        }
        if (aims.Count == 0)
        {
            return null;
        }
        if (useTicket && !RetrieveTicket(Ticket.Shooting, beh))
        {
            return null;
        }
        int shots = 1;
        if (beh.ShootingParameters != null && beh.ShootingParameters.FirepointLoopParams != null)
        {
            AIHumanShootingParameters.FirepointLoopParameters loop = beh.ShootingParameters.FirepointLoopParams;
            shots = Random.Range(loop.MinShotsPerSequence, Mathf.Max(loop.MinShotsPerSequence, loop.MaxShotsPerSequence) + 1);
        }
        for (int i = 0; i < Mathf.Max(1, shots); i++)
        {
            AITarget target = new AITarget();
            target.pointToAimDelegate = aims[0];
            target.dispersion = new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f));
            target.player = player;
            result.Add(target);
        }
        return result;
    }

    /// <summary>
    /// Where to throw a grenade, if the soldier may: an enemy, the player in the fight and hiding (inactive) long
    /// enough, by the soldier's grenade probability, with a grenade ticket (useTicket) after the least interval.
    /// </summary>
    public GrenadeThrowInfo RetrieveGrenadeThrowDestination(AIHumanBehaviour beh, bool useTicket)
    {
        if (beh.Ally || !PlayerRoot.IsBlockingWork())
        {
            return null;
        }
        if (PlayerRoot.InactivityTimer < CurrentPeriod.GrenadeInactivityTimerRequired)
        {
            return null;
        }
        float probability = beh.Params != null && beh.Params.advanceActionParameter != null ? beh.Params.advanceActionParameter.DoGrenadeProbability : 0f;
        if (Random.value >= probability)
        {
            return null;
        }
        if (useTicket && !RetrieveTicket(Ticket.Grenade, beh))
        {
            return null;
        }
        GrenadeThrowInfo info = new GrenadeThrowInfo();
        info.target_position = PlayerRoot.CurrentVP != null ? PlayerRoot.CurrentVP.transform.position : PlayerRoot.Position;
        return info;
    }

    /// <summary>
    /// The player to charge at, if the soldier may (an enemy, the player in the fight, a charge ticket).
    /// </summary>
    public ChargeInfo RetrieveChargeDestination(AIHumanBehaviour beh, bool useTicket)
    {
        if (beh.Ally || !PlayerRoot.IsBlockingWork() || !SingletonMonoBehaviour<PlayerRoot>.Exists)
        {
            return null;
        }
        if (useTicket && !RetrieveTicket(Ticket.Charge, beh))
        {
            return null;
        }
        ChargeInfo info = new ChargeInfo();
        info.target_transform = PlayerRoot.CurrentVP != null ? PlayerRoot.CurrentVP.transform : SingletonMonoBehaviour<PlayerRoot>.Instance.transform;
        return info;
    }

    /// <summary>
    /// Whether the officer calls reinforcements now: officers may (DoSpawning) while few enemies live, up to their
    /// SpawnRepeats times.
    /// </summary>
    public bool RetrieveOfficersSpawnInfo(AIHumanBehaviour beh)
    {
        OfficerSpawningParameters officer = beh.Params != null ? beh.Params.officerSpawningParameters : null;
        if (beh.Ally || officer == null || !officer.DoSpawning)
        {
            return false;
        }
        int done;
        _officerSpawns.TryGetValue(beh, out done);
        if (done >= officer.SpawnRepeats || LivingEnemiesCount > officer.MaxEnemiesAliveToStartSpawn)
        {
            return false;
        }
        _officerSpawns[beh] = done + 1;
        return true;
    }

    /// <summary>
    /// A free vehicle slot for the soldier (the one of its firepoint first): soldiers that sit into vehicles
    /// (DoVehicleSit) with a ticket (useTicket); vehicle users (useTicket false) always.
    /// </summary>
    public VehicleSlot RetrieveSitIntoVehicle(AIHumanBehaviour beh, bool useTicket)
    {
        if (useTicket && (beh.Params == null || beh.Params.vehicleSitingParameters == null || !beh.Params.vehicleSitingParameters.DoVehicleSit))
        {
            return null;
        }
        AIHumanFirePoint_VehicleSit sit = beh.CurrentFP as AIHumanFirePoint_VehicleSit;
        if (sit == null || sit.Slot == null || sit.Slot.Used || (sit.Occupier != null && sit.Occupier != beh))
        {
            sit = null;
            foreach (AIHumanFirePoint_Base fp in _vehicleFirePoints)
            {
                AIHumanFirePoint_VehicleSit candidate = fp as AIHumanFirePoint_VehicleSit;
                if (candidate != null && candidate.Slot != null && !candidate.Slot.Used && candidate.Ally == beh.Ally && IsFree(candidate, beh)
                    && candidate.Slot.VehicleState == VehicleState.Work_State)
                {
                    sit = candidate;
                    break;
                }
            }
        }
        if (sit == null)
        {
            return null;
        }
        if (useTicket && !RetrieveTicket(Ticket.SitIntoVehicle, beh))
        {
            return null;
        }
        if (beh.CurrentFP != null && beh.CurrentFP != sit)
        {
            ReleaseFirepoint(beh.CurrentFP);
        }
        sit.Occupier = beh;
        beh.CurrentFP = sit;
        return sit.Slot;
    }

    /// <summary>
    /// The spawner a running target escapes to: the blocking's human spawner farthest from the player.
    /// </summary>
    public AIHumanSpawner RetrieveEscapeSpawn(AIHumanBehaviour beh)
    {
        AIHumanSpawner result = null;
        float best = -1f;
        Vector3 player = PlayerRoot.Position;
        foreach (AIHumanSpawner spawner in _spawners.HumanSpawners)
        {
            if (spawner == null)
            {
                continue;
            }
            float d = Vector3.Distance(spawner.transform.position, player);
            if (d > best)
            {
                best = d;
                result = spawner;
            }
        }
        return result;
    }

    // ----- tanks -----

    public void RegistrateTankShotGunQueue(AITankBehaviour tank)
    {
        if (!_tankShotGunQueue.Contains(tank))
        {
            _tankShotGunQueue.Add(tank);
        }
    }

    public void RegistrateTankShotMachinegunQueue(AITankBehaviour tank)
    {
        if (!_tankShotMachinegunQueue.Contains(tank))
        {
            _tankShotMachinegunQueue.Add(tank);
        }
    }

    /// <summary>
    /// Lets the tank fire its gun: tanks fire in the order they queued, as many at once as the period's tickets allow,
    /// with the least interval between shots. Null while the tank must wait.
    /// </summary>
    public TankShotGunInfo RetrieveTankShotGunDestination(AITankBehaviour tank, bool useTicket)
    {
        return RetrieveTankShot(Ticket.TankShotGun, _tankShotGunQueue, tank, useTicket);
    }

    public TankShotGunInfo RetrieveTankShotMachinegunDestination(AITankBehaviour tank, bool useTicket)
    {
        return RetrieveTankShot(Ticket.TankShotMachinegun, _tankShotMachinegunQueue, tank, useTicket);
    }

    private TankShotGunInfo RetrieveTankShot(Ticket ticket, List<AITankBehaviour> queue, AITankBehaviour tank, bool useTicket)
    {
        queue.RemoveAll(t => t == null || !t.IsAlive);
        if (useTicket)
        {
            if (!Holders(ticket).Contains(tank))
            {
                int place = queue.IndexOf(tank);
                if (place > 0)
                {
                    return null;
                }
                if (!RetrieveTicket(ticket, tank))
                {
                    return null;
                }
            }
            queue.Remove(tank);
        }
        TankShotGunInfo info = new TankShotGunInfo();
        info.Tank = tank;
        info.Time = Time.time;
        return info;
    }

    public void ReleaseTankShotGunTicket(AITankBehaviour tank)
    {
        ReleaseTicket(Ticket.TankShotGun, tank);
        _tankShotGunQueue.Remove(tank);
    }

    public void ReleaseTankShotMachinegunTicket(AITankBehaviour tank)
    {
        ReleaseTicket(Ticket.TankShotMachinegun, tank);
        _tankShotMachinegunQueue.Remove(tank);
    }
}
