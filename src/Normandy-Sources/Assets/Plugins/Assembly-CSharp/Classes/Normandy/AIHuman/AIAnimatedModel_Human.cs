using System.Collections.Generic;
using Normandy.AIHuman;
using UnityEngine;

/// <summary>
/// A soldier's animated model: plays the legacy clips of the soldier's poses and actions, calls back a state when a
/// clip it waits on ends (a newer request replaces the older one; an impact has its own), turns the soldier to what
/// it looks at, holds the dummies that the weapon, helmet and grenade bind to, and tells which part of the body a
/// hit's colliders belong to.
/// Clips are named after the action and the pose: "idle_standing", "cover_sit_to_sit_left", "shot_walk",
/// "impact_front", "death_sit_shoot_run"...
/// </summary>
public class AIAnimatedModel_Human : AIModel
{
    private const float MIN_LOOK_SPEED = 0.01f;

    public string[] HeadBoneName = new string[] { "Bip01 Head" };
    public string AimBoneName = "Bip01 Spine2";
    public string EffectBoneName = "Bip01 Spine1";
    public string WeaponDummyName = "weapon_dummy";
    public string HelmetDummyName = "helmet_dummy";
    public string GrenadeDummyName = "grenade_dummy";
    public string DefaultColliderName = "DefaultCollider";
    public string BurningEffectName = "burning_fx";
    public string[] LimbBoneNames = new string[] { "Arm", "Hand", "Finger", "Leg", "Calf", "Thigh", "Foot", "Toe" };

    public float AnimationsSpeed = 1f;

    private Animation _animation;
    private Transform _root;
    private Transform _weaponDummy;
    private Transform _helmetDummy;
    private Transform _grenadeDummy;
    private Transform _aimBone;
    private Transform _effectBone;
    private Collider _defaultCollider;
    private GameObject _burningEffect;
    private readonly List<Collider> _bodyColliders = new List<Collider>();

    private AIAnimationEndedDelegate _onEnd;
    private float _onEndTime;
    private AIAnimationEndedDelegate _onImpactEnd;
    private float _onImpactEndTime;

    private Vector3 _lookPoint;
    private float _lookSpeed;
    private bool _looking;
    private bool _applyAimAngle;
    private bool _visible = true;
    private float _burningIntensity;
    private string _currentClip;

    public Transform WeaponDummy
    {
        get { return _weaponDummy; }
    }

    public Transform HelmetDummy
    {
        get { return _helmetDummy; }
    }

    public Transform GrenadeBindDummy
    {
        get { return _grenadeDummy; }
    }

    public Transform EffectBoneTransform
    {
        get { return _effectBone; }
    }

    public float TargetAnimationsSpeed
    {
        get { return AnimationsSpeed; }
    }

    public string CurrentClip
    {
        get { return _currentClip; }
    }

    public bool ApplyingAimAngle
    {
        get { return _applyAimAngle; }
    }

    public float BurningIntensity
    {
        get { return _burningIntensity; }
    }

    public float SniperLayDownAnimationTime
    {
        get { return ClipLength("sniper_lay_down"); }
    }

    public float SniperStandUpAnimationTime
    {
        get { return ClipLength("sniper_stand_up"); }
    }

    public bool Visible
    {
        get { return _visible; }
        set
        {
            _visible = value;
            Transform modelRoot = _model != null ? _model.transform : _transform;
            foreach (Renderer r in modelRoot.GetComponentsInChildren<Renderer>(true))
            {
                r.enabled = value;
            }
            if (!value)
            {
                // A hidden soldier plays nothing: no state waits on a clip of it any more.
                _onEnd = null;
                _onImpactEnd = null;
                _looking = false;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        _root = _transform.parent != null ? _transform.parent : _transform;
        _animation = GetComponentInChildren<Animation>();
        _weaponDummy = FindOrSelf(WeaponDummyName);
        _helmetDummy = FindOrSelf(HelmetDummyName);
        _grenadeDummy = FindOrSelf(GrenadeDummyName);
        _aimBone = Utils.FindTransform(_transform, AimBoneName);
        _effectBone = FindOrSelf(EffectBoneName);
        Transform defaultCollider = Utils.FindTransform(_transform, DefaultColliderName);
        _defaultCollider = defaultCollider != null ? defaultCollider.GetComponent<Collider>() : GetComponent<Collider>();
        Transform burning = Utils.FindTransform(_transform, BurningEffectName, true);
        _burningEffect = burning != null ? burning.gameObject : null;
        foreach (Collider c in GetComponentsInChildren<Collider>(true))
        {
            if (c != _defaultCollider)
            {
                _bodyColliders.Add(c);
            }
        }
    }

    private Transform FindOrSelf(string name)
    {
        Transform found = string.IsNullOrEmpty(name) ? null : Utils.FindTransform(_transform, name);
        return found != null ? found : _transform;
    }

    private void Update()
    {
        if (_animation != null)
        {
            _animation.cullingType = ForceCullingType;
        }
        if (_onImpactEnd != null && Time.time >= _onImpactEndTime)
        {
            AIAnimationEndedDelegate onImpactEnd = _onImpactEnd;
            _onImpactEnd = null;
            onImpactEnd();
        }
        if (_onEnd != null && Time.time >= _onEndTime)
        {
            AIAnimationEndedDelegate onEnd = _onEnd;
            _onEnd = null;
            onEnd();
        }
    }

    public void LateUpdate()
    {
        if (_looking && _root != null)
        {
            Vector3 direction = _lookPoint - _root.position;
            direction.y = 0f;
            if (direction.sqrMagnitude > 1e-6f)
            {
                _root.rotation = Quaternion.Slerp(_root.rotation, Quaternion.LookRotation(direction), _lookSpeed);
            }
        }
    }

    // ----- playing clips -----

    private float ClipLength(string clip)
    {
        AnimationState state = _animation != null ? _animation[clip] : null;
        if (state == null)
        {
            return 0f;
        }
        float speed = Mathf.Abs(state.speed) > 0f ? Mathf.Abs(state.speed) : 1f;
        return state.length / speed;
    }

    // Plays the clip (looped or once) and returns its length in seconds.
    private float Play(string clip, bool loop)
    {
        return Play(clip, loop, 1f);
    }

    private float Play(string clip, bool loop, float speedMultiplier)
    {
        _currentClip = clip;
        if (_animation == null)
        {
            return 0f;
        }
        AnimationState state = _animation[clip];
        if (state == null)
        {
            return 0f;
        }
        state.wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
        state.speed = AnimationsSpeed * (speedMultiplier > 0f ? speedMultiplier : 1f);
        _animation.CrossFade(clip, 0.2f);
        return ClipLength(clip);
    }

    // Plays the clip once; the state's delegate is called when it ends (next frame at the earliest).
    private float PlayOnce(string clip, AIAnimationEndedDelegate onEnd)
    {
        return PlayOnce(clip, onEnd, 1f);
    }

    private float PlayOnce(string clip, AIAnimationEndedDelegate onEnd, float speedMultiplier)
    {
        float length = Play(clip, false, speedMultiplier);
        _onEnd = onEnd;
        _onEndTime = Time.time + length;
        return length;
    }

    private void PlayLoop(string clip)
    {
        Play(clip, true);
        _onEnd = null;
    }

    private static string PoseName(AIHuman_ShootPoseType pose)
    {
        switch (pose)
        {
            case AIHuman_ShootPoseType.PoseSit: return "sit";
            case AIHuman_ShootPoseType.PoseSitLeft: return "sit_left";
            case AIHuman_ShootPoseType.PoseSitRight: return "sit_right";
            case AIHuman_ShootPoseType.PoseWalk: return "walk";
            default: return "standing";
        }
    }

    private static string PoseName(AIHuman_DeathPoseType pose)
    {
        switch (pose)
        {
            case AIHuman_DeathPoseType.PoseSitShoot: return "sit_shoot";
            case AIHuman_DeathPoseType.PoseSit: return "sit";
            default: return "standing";
        }
    }

    // ----- looking and aiming -----

    public void LookAt(Vector3 point, float speed)
    {
        _lookPoint = point;
        _lookSpeed = Mathf.Clamp01(Mathf.Max(speed, MIN_LOOK_SPEED));
        _looking = true;
    }

    public void StartApplyAimAngle()
    {
        _applyAimAngle = true;
    }

    public void EndApplyAimAngle()
    {
        _applyAimAngle = false;
    }

    public override Vector3 GetAimingBoneLocation()
    {
        return _aimBone != null ? _aimBone.position : _transform.position + Vector3.up * 1.3f;
    }

    // ----- idle, cover and shooting -----

    public void DoIdle()
    {
        PlayLoop("idle_standing");
    }

    public void DoIdle(AIAnimationEndedDelegate onEnd)
    {
        PlayOnce("idle_standing", onEnd);
    }

    public void StartIdle(AIHuman_ShootPoseType pose, float angle)
    {
        PlayLoop("idle_" + PoseName(pose));
        if (pose == AIHuman_ShootPoseType.PoseWalk && _root != null && Mathf.Abs(angle) > 0f)
        {
            _root.rotation = _root.rotation * Quaternion.AngleAxis(angle, Vector3.up);
        }
    }

    public void StartCoverSitIdle(AIAnimationEndedDelegate onEnd)
    {
        PlayOnce("cover_sit_start", onEnd);
    }

    public void DoCoverSitIdle()
    {
        PlayLoop("cover_sit_idle");
    }

    public void DoCoverSitToShootingPose(AIHuman_ShootPoseType pose, AIAnimationEndedDelegate onEnd, out float length)
    {
        length = PlayOnce("cover_sit_to_" + PoseName(pose), onEnd);
    }

    public void DoShootingPoseToCoverSit(AIHuman_ShootPoseType pose, AIAnimationEndedDelegate onEnd, out float length)
    {
        length = PlayOnce(PoseName(pose) + "_to_cover_sit", onEnd);
    }

    public void DoSingleShot(AIHuman_ShootPoseType pose, AIAnimationEndedDelegate onEnd)
    {
        PlayOnce("shot_" + PoseName(pose), onEnd);
    }

    public void StartShootingLooped(AIHuman_ShootPoseType pose)
    {
        PlayLoop("shooting_" + PoseName(pose));
    }

    public void DoReload(AIAnimationEndedDelegate onEnd)
    {
        PlayOnce("reload", onEnd);
    }

    public void DoReloadCannon(AIAnimationEndedDelegate onEnd)
    {
        PlayOnce("reload_cannon", onEnd);
    }

    public void DoOfficerSpawning(AIAnimationEndedDelegate onEnd, AIHuman_ShootPoseType pose)
    {
        PlayOnce("officer_order_" + PoseName(pose), onEnd);
    }

    public void DoAfraid(AIAnimationEndedDelegate onEnd)
    {
        PlayOnce("afraid", onEnd);
    }

    public void DoSurrender(AIAnimationEndedDelegate onEnd)
    {
        PlayOnce("surrender", onEnd);
    }

    public void DoSurrenderIdle()
    {
        PlayLoop("surrender_idle");
    }

    // sitting: thrown from a sitting pose; standing: thrown standing still (not on the move).
    public void DoGrenadeThrowStart(bool sitting, bool standing, AIAnimationEndedDelegate OnFinished)
    {
        PlayOnce("grenade_start_" + (sitting ? "sit" : standing ? "standing" : "walk"), OnFinished);
    }

    public void DoGrenadeThrowEnd(bool sitting, bool standing, AIAnimationEndedDelegate onEnd)
    {
        PlayOnce("grenade_end_" + (sitting ? "sit" : standing ? "standing" : "walk"), onEnd);
    }

    // ----- moving -----

    public float StartRun(AIAnimationEndedDelegate onEnd)
    {
        return PlayOnce("run_start", onEnd);
    }

    public void Run()
    {
        PlayLoop("run");
    }

    public float EndRun(AIAnimationEndedDelegate onEnd)
    {
        return PlayOnce("run_end", onEnd);
    }

    public void StartCrouch()
    {
        PlayLoop("run_crouch");
    }

    public void StartWalk()
    {
        PlayLoop("walk");
    }

    public void StartStrafeLeft()
    {
        PlayLoop("strafe_left");
    }

    public void StartStrafeRight()
    {
        PlayLoop("strafe_right");
    }

    public void StartRunAwayFromFire()
    {
        PlayLoop("run_burning");
    }

    public void DoBurningStay(AIAnimationEndedDelegate onEnd)
    {
        PlayOnce("burning_stay", onEnd);
    }

    // speedMultiplier: how much faster than its clip the sniper hides or shows again.
    public void DoSniperLayDown(AIAnimationEndedDelegate onEnd, float speedMultiplier)
    {
        PlayOnce("sniper_lay_down", onEnd, speedMultiplier);
    }

    public void DoSniperStandUp(AIAnimationEndedDelegate onEnd, float speedMultiplier)
    {
        PlayOnce("sniper_stand_up", onEnd, speedMultiplier);
    }

    // ----- vehicle slots -----

    public void StartSittingInVehicleSlot(EVehicleSlotType slotType, string baseAnimation)
    {
        PlayLoop(string.IsNullOrEmpty(baseAnimation) ? "vehicle_" + slotType : baseAnimation);
    }

    // Blends the slot's left and right clips by the slot's angle between min and max (a driver steering).
    public void BlendSittingInVehicleSlotAnimations(EVehicleSlotType slotType, string baseAnimation, float angle, float minAngle, float maxAngle)
    {
        string clip = string.IsNullOrEmpty(baseAnimation) ? "vehicle_" + slotType : baseAnimation;
        float t = maxAngle > minAngle ? Mathf.Clamp01((angle - minAngle) / (maxAngle - minAngle)) : 0.5f;
        _currentClip = clip;
        if (_animation == null)
        {
            return;
        }
        _animation.Blend(clip + "_left", 1f - t);
        _animation.Blend(clip + "_right", t);
    }

    // ----- hits and death -----

    internal void StartImpact(AIAnimationEndedDelegate onEnd, AIHuman_ImpactPoseType pose, bool heavy, out bool started)
    {
        started = false;
        if (pose == AIHuman_ImpactPoseType.None || _onImpactEnd != null)
        {
            return;
        }
        string clip = "impact_" + pose.ToString().ToLowerInvariant() + (heavy ? string.Empty : "_light");
        float length = Play(clip, false);
        _onImpactEnd = onEnd ?? delegate { };
        _onImpactEndTime = Time.time + length;
        started = true;
    }

    internal float StartDeath(AIHuman_DeathPoseType pose, bool fromRun, AIAnimationEndedDelegate onEnd)
    {
        _onImpactEnd = null;
        _looking = false;
        return PlayOnce("death_" + PoseName(pose) + (fromRun ? "_run" : string.Empty), onEnd);
    }

    public void StartAnimationTest(string clip, AIAnimationEndedDelegate onEnd, float fadeLength)
    {
        PlayOnce(clip, onEnd);
    }

    public void ShowBurningReaction(float intensity)
    {
        _burningIntensity = intensity;
        if (_burningEffect != null)
        {
            _burningEffect.SetActive(true);
        }
    }

    public void HideBurningReaction()
    {
        _burningIntensity = 0f;
        if (_burningEffect != null)
        {
            _burningEffect.SetActive(false);
        }
    }

    public void SetActiveDefaultCollider(bool active)
    {
        if (_defaultCollider != null)
        {
            _defaultCollider.enabled = active;
        }
    }

    public bool IsBodyCollider(GameObject go)
    {
        return go != null && _bodyColliders.Exists(c => c != null && c.gameObject == go);
    }

    /// <summary>
    /// The part of the body a hit's colliders belong to, the gravest first: head, then chest, then limbs.
    /// </summary>
    public PartOfBodyWoundedType GetPartOfBodyWoundedType(Collider[] colliders)
    {
        PartOfBodyWoundedType result = PartOfBodyWoundedType.NONE;
        if (colliders == null)
        {
            return result;
        }
        foreach (Collider c in colliders)
        {
            if (c == null || !IsBodyCollider(c.gameObject))
            {
                continue;
            }
            PartOfBodyWoundedType part = GetPartOfBody(c.name);
            if (result == PartOfBodyWoundedType.NONE || (part != PartOfBodyWoundedType.NONE && part < result))
            {
                result = part;
            }
        }
        return result;
    }

    private PartOfBodyWoundedType GetPartOfBody(string boneName)
    {
        foreach (string head in HeadBoneName)
        {
            if (boneName.Contains(head))
            {
                return PartOfBodyWoundedType.HEAD_SHOT;
            }
        }
        foreach (string limb in LimbBoneNames)
        {
            if (boneName.Contains(limb))
            {
                return PartOfBodyWoundedType.LIMB_SHOT;
            }
        }
        return PartOfBodyWoundedType.CHEST_SHOT;
    }

    /// <summary>
    /// The text that names a part of the body (the string table's key).
    /// </summary>
    public static string GetTextByBodyWoundedType(PartOfBodyWoundedType type)
    {
        switch (type)
        {
            case PartOfBodyWoundedType.HEAD_SHOT: return "Head shot!";
            case PartOfBodyWoundedType.CHEST_SHOT: return "Heart shot!";
            case PartOfBodyWoundedType.LIMB_SHOT: return "Limb shot!";
            default: return "Body shot!";
        }
    }

    // ----- body -----

    /// <summary>
    /// Puts the soldier's body together again after a death or a park: no ragdoll, the model at the soldier's feet.
    /// </summary>
    public void Assembly()
    {
        SwitchRagdoll(false);
        if (_model != null)
        {
            _model.transform.localPosition = Vector3.zero;
            _model.transform.localRotation = Quaternion.Euler(RotationModel);
        }
        _onEnd = null;
        _onImpactEnd = null;
        _looking = false;
        HideBurningReaction();
    }

    /// <summary>
    /// Leaves a still copy of the dead body (its skinned meshes baked) where the soldier lies.
    /// </summary>
    public GameObject CreateSnapshot()
    {
        GameObject snapshot = new GameObject(_root.name + " - SNAPSHOT");
        snapshot.transform.position = _transform.position;
        snapshot.transform.rotation = _transform.rotation;
        foreach (SkinnedMeshRenderer skinned in GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            if (!skinned.enabled)
            {
                continue;
            }
            GameObject part = new GameObject(skinned.name);
            part.transform.parent = snapshot.transform;
            part.transform.position = skinned.transform.position;
            part.transform.rotation = skinned.transform.rotation;
            Mesh baked = new Mesh();
            skinned.BakeMesh(baked);
            part.AddComponent<MeshFilter>().sharedMesh = baked;
            part.AddComponent<MeshRenderer>().sharedMaterials = skinned.sharedMaterials;
        }
        return snapshot;
    }
}
