/*
 * Drives the player's legacy Animation component, together with the body colliders, weapon
 * attachment points and aiming pose built on top of it. Clip names are resolved once into static
 * tables indexed by grip (rifle, machine gun, rocket launcher) and cover type. When a specific
 * clip is missing from the Animation, the lookup falls back to a more generic one. Each Do* call
 * stores a completion delegate and starts a clip through DoAnimationWrapper, which records that
 * clip in _waitAnimation; LateUpdate polls the clip and fires the delegate once it stops or
 * reaches its end. LateUpdate also applies the stored yaw and spine pitch over the animated pose,
 * and rebinds the current weapon to whichever dummy the animation selects. A ragdoll death hides
 * the model behind an instantiated ragdoll body and counts down in Update before calling its
 * delegate.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class PlayerAnimatedModel : PlayerModel
{
    /// <summary>
    /// First dimension of every per-weapon table. GetWeaponTypeForIndexTaking and
    /// GetIndexTakingForWeaponType map it both ways: 1 is MACHINE_GUN, 2 is ROCKET_LAUNCHER, and 0
    /// is RIFLE and every other grip type.
    /// </summary>
    const int TakingCount = 3; // rifle/machine gun/rocket launcher

    /// <summary>
    /// Second dimension of the cover tables. Lookups index it with (int) coverType, so every
    /// CoverTypeEnum value cast to int must fall in 0..3, or the lookup throws
    /// IndexOutOfRangeException.
    /// </summary>
    const int TypeCoverCount = 4;

    /// <summary>
    /// Instantiated ragdoll copy of the model. It is non-null from RagdollDeath until RagdollRevive
    /// destroys it, and RagdollDeath returns early while it exists.
    /// </summary>
    GameObject _ragdollBody;
    /// <summary>
    /// Seconds left before the ragdoll death delegate fires. RagdollDeath sets it from PlayerRoot,
    /// and UpdateRagdollDeath decrements it each frame.
    /// </summary>
    float _deathTime;
    /// <summary>
    /// While true, Update only runs the ragdoll countdown and LateUpdate returns before any
    /// animation polling, rotation or weapon binding.
    /// </summary>
    bool _isRagdollDead;

    public enum EDeathType
    {
        SimpleDeath,
        SitDeath,
        RagdollDeath,
    }

    public enum EReviveType
    {
        STAY_REVIVE,
        SIT_REVIVE,
        LEFT_REVIVE,
        RIGHT_REVIVE,
        RUN_REVIVE,
    }

    enum WeaponBindType
    {
        LeftHand,
        RightHand,
        Flying,
    }

    public enum ReloadingPhase
    {
        Start,
        Main,
        End
    }

    [HideInInspector]
    public Transform WeaponDummy;

    [HideInInspector]
    public Transform WeaponDummyLeft;

    [HideInInspector]
    public Transform WeaponFlyingDummy;

    [HideInInspector]
    public Transform DummySwitchWeapon;

    /// <summary>
    /// Bind target applied on the previous LateUpdate. The weapon is rebound only when the target
    /// read from DummySwitchWeapon differs from this. It starts as LeftHand, so the first frame
    /// that reads RightHand or Flying rebinds.
    /// </summary>
    WeaponBindType _weaponInLeftHandLast = WeaponBindType.LeftHand;

    protected Animation _theAnimation;
    /// <summary>
    /// Invoked from Update every frame while set. LateUpdate clears it when the awaited animation
    /// finishes and its end delegate fires.
    /// </summary>
    AnimationAdditionalEffectDelegate _onAdditionalEffectDelegate;
    /// <summary>
    /// Callback for the action currently in progress. LateUpdate (or UpdateRagdollDeath for
    /// ragdolls) copies it, nulls the field and then invokes the copy, so the callback may start a
    /// new animation and store a new delegate without having it wiped.
    /// </summary>
    AnimationEndedDelegate _onEndDelegate;
    /// <summary>
    /// Name of the clip LateUpdate is waiting on. DoAnimationWrapper sets it, but
    /// StartAnimationWrapper alone does not, so idle, scope-idle and shoot-loop starts leave it
    /// pointing at the previous action's clip.
    /// </summary>
    string _waitAnimation;

    Transform _centerBoneTransform;
    Transform _aimingBoneTransform;
    Transform _spineBoneTransform;
    Transform _headBoneTransform;

    string BONE_AIMING_NAME = "Bip001 Spine2";
    string BONE_COLLIDER_NAME = "Bip001 Spine";
    string BONE_SPINE_NAME = "Bip001 Spine1";
    string BONE_HEAD_NAME = "Bip001 Head";

    string DUMMY_WEAPON_NAME = "Dummy_weap";
    string DUMMY_WEAPON_NAME_LEFT = "Dummy_weap_L_Hand";
    string DUMMY_WEAPON_NAME_FLY = "Dummy_weap_fly";

    string DUMMY_GREANADE_LEFT_NAME = "Dummy_grenade_L_hand";
    string DUMMY_GREANADE_RIGHT_NAME = "Dummy_grenade_R_hand";
    string DUMMY_HELMET_NAME = "Dummy_helmet";

    /// <summary>
    /// Yaw in degrees, written into transform.eulerAngles on every LateUpdate.
    /// </summary>
    float _verticalRotationAngle;
    /// <summary>
    /// Spine pitch in radians. Update briefly holds degrees here while a reset is interpolating,
    /// and converts back before the method ends.
    /// </summary>
    float _horizontalRotationAngle;

    /// <summary>
    /// Pitch in degrees captured when ResetAimingAngles starts. It is the start value that Update
    /// lerps from toward zero.
    /// </summary>
    float _resetVerticalRotationAngle;
    /// <summary>
    /// Reset progress gained per second, equal to 1 / reset time; for example, a 0.5 s reset gives
    /// 2.
    /// </summary>
    float _resetAimingAnglesTimeCoef;
    bool _resetAimingAngles;
    /// <summary>
    /// Interpolation factor of the running reset, clamped to 0..1 and set back to 0 when the pitch
    /// reaches zero.
    /// </summary>
    float _resetProgress;

    /// <summary>
    /// Child dummy whose animated local y position chooses the weapon bind target in LateUpdate:
    /// below 0 is the left hand, above 0 is the flying dummy, and exactly 0 is the right hand.
    /// </summary>
    string DUMMY_WEAPON_LEFT_RIGHT_ARM = "Dummy_weap_switch";

    /// <summary>
    /// Played as given, without the weapon-prefix lookup that WIN uses.
    /// </summary>
    string FlamethrowerWinAnim = "rif_stand_win";
    string TeslaWinAnim = "rif_stand_win";

    #region Const animation names

    /// <summary>
    /// Static like the tables below, so only the first instance to run Awake resolves names,
    /// against its own Animation's clips. Later instances reuse those names and assume their
    /// Animation holds the same clip set.
    /// </summary>
    static bool _animationNameInited = false;

    /// <summary>
    /// Each cover table is [grip index, cover value]. InitAnimationName fills it with the best
    /// available clip name for that combination.
    /// </summary>
    static string[,] _slideToSit = new string[TakingCount, TypeCoverCount];
    static string[,] _arriveToCover = new string[TakingCount, TypeCoverCount];
    static string[,] _reloadWeapon = new string[TakingCount, TypeCoverCount];
    static string[,] _distortWeapon = new string[TakingCount, TypeCoverCount];
    static string[,] _fromRunCrouchLeft = new string[TakingCount, TypeCoverCount];
    static string[,] _fromRunCrouchRight = new string[TakingCount, TypeCoverCount];
    static string[,] _fromRunCrouch = new string[TakingCount, TypeCoverCount];

    static string[,] _fromStand = new string[TakingCount, TypeCoverCount];
    static string[,] _toStand = new string[TakingCount, TypeCoverCount];

    static string[] _idleScope = new string[TakingCount];
    static string[,] _idle = new string[TakingCount, TypeCoverCount];
    static string[,] _specialIdle = new string[TakingCount, TypeCoverCount];
    static string[] _win = new string[TakingCount];


    static string[,] _revive = new string[TakingCount, TypeCoverCount];

    /// <summary>
    /// Single-dimension tables are per grip only and hold standing-pose clips.
    /// </summary>
    static string[] _shot = new string[TakingCount];
    static string[] _shotInScope = new string[TakingCount];
    static string[] _shotInScopeLoop = new string[TakingCount];
    static string[] _shotNoRecoilLoop = new string[TakingCount];
    static string[] _shotNoRecoilInScopeLoop = new string[TakingCount];
    static string[] _shotLoop = new string[TakingCount];

    static string[] _runCrouchLeft = new string[TakingCount];
    static string[] _runCrouchRight = new string[TakingCount];
    static string[] _runCrouch = new string[TakingCount];

    static string[,] _toRunCrouch = new string[TakingCount, TypeCoverCount];
    static string[,] _toRunCrouchLeft = new string[TakingCount, TypeCoverCount];
    static string[,] _toRunCrouchRight = new string[TakingCount, TypeCoverCount];

    static string[,] _throwGrenadeStart = new string[TakingCount, TypeCoverCount];
    static string[,] _throwGrenadeEnd = new string[TakingCount, TypeCoverCount];

    /// <summary>
    /// Second dimension is sized by the number of TransitionOutAnimationType names.
    /// DoTransitionAnim indexes it with (int) transitionType, so those values must run from 0
    /// upward without gaps.
    /// </summary>
    static string[,] _transitionAnim = new string[TakingCount,
        Enum.GetNames(typeof (VantagePoint.TransitionOutAnimationType)).Length];

    public override float GetSqrtSlideMotionDistance()
    {
        return 1f;
    }

    /// <summary>
    /// The spine bone that Awake fitted with the capsule collider and kinematic rigidbody.
    /// </summary>
    public Transform GetBodyCollider()
    {
        return _centerBoneTransform;
    }

    /// <summary>
    /// Builds up to three candidates: cover-specific with the weapon prefix, cover-specific with a
    /// fallback prefix, and standing with a fallback prefix. It returns the first of the first two
    /// that exists in _theAnimation, or the standing name without checking it. Example:
    /// CoverSitting, MACHINE_GUN, "reload" tries "smg_sit_reload", then "rif_sit_reload", then
    /// returns "rif_stand_reload". With CoverNone and a rifle, all three are "rif_stand_reload".
    /// </summary>
    string CreateAnimationName(VantagePoint.CoverTypeEnum coverType, GripWeaponType weaponType, string baseAnimName)
    {
        string[] result = new string[3];
        switch (coverType)
        {
            case VantagePoint.CoverTypeEnum.CoverSitting:
                result[0] = "sit_" + baseAnimName;
                result[1] = "sit_" + baseAnimName;
                result[2] = "stand_" + baseAnimName;
                break;
            case VantagePoint.CoverTypeEnum.CoverStandingLeft:
                result[0] = "left_" + baseAnimName;
                result[1] = "left_" + baseAnimName;
                result[2] = "stand_" + baseAnimName;
                break;
            case VantagePoint.CoverTypeEnum.CoverStandingRight:
                result[0] = "right_" + baseAnimName;
                result[1] = "right_" + baseAnimName;
                result[2] = "stand_" + baseAnimName;
                break;
            default:
                result[0] = "stand_" + baseAnimName;
                result[1] = "stand_" + baseAnimName;
                result[2] = "stand_" + baseAnimName;
                break;
        }
        switch (weaponType)
        {
            case GripWeaponType.MACHINE_GUN:
                result[0] = "smg_" + result[0];
                result[1] = "rif_" + result[1];
                result[2] = "rif_" + result[2];
                break;
            case GripWeaponType.ROCKET_LAUNCHER:
                result[0] = "baz_" + result[0];
                result[1] = "baz_" + result[1];
                result[2] = "baz_" + result[2];
                break;
            default:
                result[0] = "rif_" + result[0];
                result[1] = "rif_" + result[1];
                result[2] = "rif_" + result[2];
                break;
        }
        // Stops one short of the end, so the last candidate is the unconditional fallback.
        for (int i = 0; i < result.Length - 1; i++)
        {
            if (_theAnimation[result[i]] != null)
                return result[i];
        }
        return result[result.Length - 1];
    }

    /// <summary>
    /// Tries the exact prefixed first name, then hands the second and third names to the two-name
    /// overload. Example for ROCKET_LAUNCHER: "baz_stand_shootAutoAim", then "baz_stand_shootAim",
    /// then "baz_stand_shoot", else "rif_stand_shoot".
    /// </summary>
    string CreateAnimationName(GripWeaponType weaponType, string baseAnimName1, string baseAnimName2,
        string baseAnimName3)
    {
        string result = CreateExactlyAnimationName(weaponType, baseAnimName1);
        if (_theAnimation[result] != null)
            return result;
        return CreateAnimationName(weaponType, baseAnimName2, baseAnimName3);
    }

    /// <summary>
    /// Returns the prefixed first name if that clip exists; otherwise resolves the second name
    /// through the single-name overload, which may fall back to the rif_ prefix.
    /// </summary>
    string CreateAnimationName(GripWeaponType weaponType, string baseAnimName1, string baseAnimName2)
    {
        string result = CreateExactlyAnimationName(weaponType, baseAnimName1);
        if (_theAnimation[result] != null)
            return result;
        return CreateAnimationName(weaponType, baseAnimName2);
    }

    /// <summary>
    /// Applies only the weapon prefix and does no existence check. The overloads above use it to
    /// probe each preferred name.
    /// </summary>
    string CreateExactlyAnimationName(GripWeaponType weaponType, string baseAnimName)
    {
        switch (weaponType)
        {
            case GripWeaponType.MACHINE_GUN:
                return "smg_" + baseAnimName;
            case GripWeaponType.ROCKET_LAUNCHER:
                return "baz_" + baseAnimName;
            default:
                return "rif_" + baseAnimName;
        }
    }

    /// <summary>
    /// Prefers the weapon's own prefix and falls back to "rif_". The fallback is returned even if
    /// that clip is also missing. For a rifle both candidates are the same name.
    /// </summary>
    string CreateAnimationName(GripWeaponType weaponType, string baseAnimName)
    {
        var animationNames = new string[2];
        switch (weaponType)
        {
            case GripWeaponType.MACHINE_GUN:
                animationNames[0] = "smg_" + baseAnimName;
                animationNames[1] = "rif_" + baseAnimName;
                break;
            case GripWeaponType.ROCKET_LAUNCHER:
                animationNames[0] = "baz_" + baseAnimName;
                animationNames[1] = "rif_" + baseAnimName;
                break;
            default:
                animationNames[0] = "rif_" + baseAnimName;
                animationNames[1] = "rif_" + baseAnimName;
                break;
        }
        // GetClip returns null when the clip is absent, like the AnimationState indexer used by
        // the other overloads.
        if (_theAnimation.GetClip(animationNames[0]) != null)
            return animationNames[0];
        return animationNames[1];
    }

    GripWeaponType GetWeaponTypeForIndexTaking(int index)
    {
        switch (index)
        {
            case 1:
                return GripWeaponType.MACHINE_GUN;
            case 2:
                return GripWeaponType.ROCKET_LAUNCHER;
            default:
                return GripWeaponType.RIFLE;
        }
    }

    int GetIndexTakingForWeaponType(GripWeaponType weaponType)
    {
        switch (weaponType)
        {
            case GripWeaponType.MACHINE_GUN:
                return 1;
            case GripWeaponType.ROCKET_LAUNCHER:
                return 2;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Fills every static name table by probing _theAnimation, so Awake calls it only after
    /// _theAnimation is assigned. The outer loop walks cover values and the inner loop walks grips.
    /// </summary>
    void InitAnimationName()
    {
        // The table column is the position in Enum.GetValues, which is sorted by value. Lookups
        // use (int) coverType, and the two agree only while the enum values are 0, 1, 2, 3.
        Array coverTypes = Enum.GetValues(typeof (VantagePoint.CoverTypeEnum));
        for (int coverIndex = 0; coverIndex < coverTypes.Length; coverIndex++)
        {
            for (int takingIndex = 0; takingIndex < TakingCount; takingIndex++)
            {
                GripWeaponType weaponType = GetWeaponTypeForIndexTaking(takingIndex);

                // Slide-to-sit and arrive-to-cover both resolve from "fromRun", so they end up
                // with identical names.
                _slideToSit[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "fromRun");
                _arriveToCover[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "fromRun");
                _reloadWeapon[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "reload");
                _distortWeapon[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "distort");

                _revive[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "revive");

                _specialIdle[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "idleLong");

                _idle[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "idle");

                _fromStand[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "fromStand");
                _toStand[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "toStand");

                _fromRunCrouchLeft[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "fromRunCrouchLeft");
                _fromRunCrouchRight[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "fromRunCrouchRight");
                _fromRunCrouch[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "fromRunCrouch");

                _toRunCrouchLeft[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "toRunCrouchLeft");
                _toRunCrouchRight[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "toRunCrouchRight");
                _toRunCrouch[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "toRunCrouch");

                _throwGrenadeStart[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "grenadeThrow_start");
                _throwGrenadeEnd[takingIndex, coverIndex] =
                    CreateAnimationName((VantagePoint.CoverTypeEnum) coverTypes.GetValue(coverIndex), weaponType,
                        "grenadeThrow_end");
            }
        }
        // The tables below do not depend on cover. Every name in them is a standing-pose clip with
        // weapon-prefix fallback.
        for (int i = 0; i < TakingCount; i++)
        {
            GripWeaponType weaponType = GetWeaponTypeForIndexTaking(i);

            _runCrouchLeft[i] = CreateAnimationName(weaponType, "runCrouchLeft");
            _runCrouchRight[i] = CreateAnimationName(weaponType, "runCrouchRight");
            _runCrouch[i] = CreateAnimationName(weaponType, "runCrouch");

            _shot[i] = CreateAnimationName(weaponType, "stand_shoot");

            // Each chain falls back to a more generic clip, so every slot gets a name even when
            // auto-fire or aim variants are absent for a grip.
            _shotLoop[i] = CreateAnimationName(weaponType, "stand_shootAuto", "stand_shoot");
            _shotInScope[i] = CreateAnimationName(weaponType, "stand_shootAim", "stand_shoot");
            _shotInScopeLoop[i] = CreateAnimationName(weaponType, "stand_shootAutoAim", "stand_shootAim",
                "stand_shoot");

            // The no-recoil loops fall back to idle clips rather than shot clips, which keeps the
            // upper body still while firing.
            _shotNoRecoilLoop[i] = CreateAnimationName(weaponType, "stand_shootNoRecoilAuto", "stand_idle");
            _shotNoRecoilInScopeLoop[i] = CreateAnimationName(weaponType, "stand_shootNoRecoilAutoAim",
                "stand_shootNoRecoilAim", "stand_idleAim");


            _idleScope[i] = CreateAnimationName(weaponType, "stand_idleAim", "stand_idle");
            _win[i] = CreateAnimationName(weaponType, "stand_win");
        }
    }

    string SLIDE_TO_SIT(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _slideToSit[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string ARRIVE_TO_COVER(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _arriveToCover[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    /// <summary>
    /// For RIFLE_SC, "Bullet" is appended to the already resolved name; for example,
    /// "rif_sit_reload" becomes "rif_sit_reloadBullet". The suffixed clip's existence is not
    /// checked here.
    /// </summary>
    string RELOAD_WEAPON(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType,
        ReloadingType reloadingType)
    {
        string animationName = _reloadWeapon[GetIndexTakingForWeaponType(weaponType), (int) coverType];
        switch (reloadingType)
        {
            case ReloadingType.RIFLE_SC:
                animationName += "Bullet";
                break;
        }
        return animationName;
    }

    string DISTORT_WEAPON(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _distortWeapon[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string FROM_RUN_CROUCH_LEFT(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _fromRunCrouchLeft[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string FROM_RUN_CROUCH_RIGHT(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _fromRunCrouchRight[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string FROM_RUN_CROUCH(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _fromRunCrouch[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string FROM_STAND(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _fromStand[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string TO_STAND(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _toStand[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string DISTORT_SHOTGUN()
    {
        return DISTORT_WEAPON(GripWeaponType.MACHINE_GUN, VantagePoint.CoverTypeEnum.CoverNone);
    }

    string IRONSIGHT_DISTORT_SHOTGUN()
    {
        return DISTORT_WEAPON(GripWeaponType.MACHINE_GUN, VantagePoint.CoverTypeEnum.CoverNone);
    }

    string IDLE_SCOPE(GripWeaponType weaponType)
    {
        return _idleScope[GetIndexTakingForWeaponType(weaponType)];
    }

    string IDLE(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _idle[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }


    string SPECIAL_IDLE(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _specialIdle[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string WIN(GripWeaponType weaponType)
    {
        return _win[GetIndexTakingForWeaponType(weaponType)];
    }

    /// <summary>
    /// Death clips are fixed names with no weapon or cover prefix.
    /// </summary>
    string DEATH()
    {
        return "stand_death";
    }

    string SIT_DEATH()
    {
        return "sit_death";
    }

    string REVIVE(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _revive[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string SHOT(GripWeaponType weaponType)
    {
        return _shot[GetIndexTakingForWeaponType(weaponType)];
    }

    string SHOT_HARD(GripWeaponType weaponType)
    {
        return SHOT(weaponType);
    }

    string SHOT_IN_SCOPE(GripWeaponType weaponType)
    {
        return _shotInScope[GetIndexTakingForWeaponType(weaponType)];
    }

    string SHOT_IN_SCOPE_HARD(GripWeaponType weaponType)
    {
        return SHOT_IN_SCOPE(weaponType);
    }

    string SHOTGUN_SHOT_IN_SCOPE()
    {
        return SHOT_IN_SCOPE(GripWeaponType.MACHINE_GUN);
    }

    string SHOT_IN_SCOPE_LOOP(GripWeaponType weaponType)
    {
        return _shotInScopeLoop[GetIndexTakingForWeaponType(weaponType)];
    }

    string SHOT_NO_RECOIL_LOOP(GripWeaponType weaponType)
    {
        return _shotNoRecoilLoop[GetIndexTakingForWeaponType(weaponType)];
    }

    string SHOT_NO_RECOIL_IN_SCOPE_LOOP(GripWeaponType weaponType)
    {
        return _shotNoRecoilInScopeLoop[GetIndexTakingForWeaponType(weaponType)];
    }

    string SHOT_NONE_RECOIL_IN_SCOPE_LOOP(GripWeaponType weaponType)
    {
        return SHOT_IN_SCOPE_LOOP(weaponType);
    }

    string SHOTGUN_SHOT()
    {
        return SHOT(GripWeaponType.MACHINE_GUN);
    }

    string SHOT_LOOP(GripWeaponType weaponType)
    {
        return _shotLoop[GetIndexTakingForWeaponType(weaponType)];
    }

    string SHOT_NONE_RECOIL_LOOP(GripWeaponType weaponType)
    {
        return SHOT_LOOP(weaponType);
    }

    string RUN_CROUCH_LEFT(GripWeaponType weaponType)
    {
        return _runCrouchLeft[GetIndexTakingForWeaponType(weaponType)];
    }

    string RUN_CROUCH_RIGHT(GripWeaponType weaponType)
    {
        return _runCrouchRight[GetIndexTakingForWeaponType(weaponType)];
    }

    string RUN_CROUCH(GripWeaponType weaponType)
    {
        return _runCrouch[GetIndexTakingForWeaponType(weaponType)];
    }

    string TRANSITION_TO_RUN_CROUCH(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _toRunCrouch[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string TRANSITION_TO_RUN_CROUCH_LEFT(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _toRunCrouchLeft[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string TRANSITION_TO_RUN_CROUCH_RIGHT(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _toRunCrouchRight[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string THROW_GRENADE_START(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _throwGrenadeStart[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string THROW_GRENADE_END(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _throwGrenadeEnd[GetIndexTakingForWeaponType(weaponType), (int) coverType];
    }

    string HELMET_FLY_OFF()
    {
        return "sitDeath";
    }

    #endregion

    #region Properties and Getters

    /// <summary>
    /// Searches the hierarchy on every access; nothing is cached.
    /// </summary>
    public Transform HelmetDummy
    {
        get { return Utils.FindTransform(base.transform, DUMMY_HELMET_NAME); }
    }

    public Transform GrenadeLeftBindDummy
    {
        get { return Utils.FindTransform(base.transform, DUMMY_GREANADE_LEFT_NAME); }
    }

    public Transform GrenadeRightBindDummy
    {
        get { return Utils.FindTransform(base.transform, DUMMY_GREANADE_RIGHT_NAME); }
    }
    #endregion

    /// <summary>
    /// Length in seconds of the slide into a sitting cover, at the clip's own length regardless of
    /// playback speed.
    /// </summary>
    public float RunToVPSitAnimationLength(GripWeaponType weaponType)
    {
        return _theAnimation[SLIDE_TO_SIT(weaponType, VantagePoint.CoverTypeEnum.CoverSitting)].length;
    }

    /// <summary>
    /// Sets up the animation, collision and weapon attachment for one model. It resolves the shared
    /// name tables before playing the first idle, because IDLE reads from them.
    /// </summary>
    void Awake()
    {
        _theAnimation = GetComponentInChildren<Animation>();
        // Keeps the model animating while off screen. LateUpdate reads posed bones and the
        // animated switch dummy every frame.
        _theAnimation.cullingType = AnimationCullingType.AlwaysAnimate;

        _theAnimation.enabled = false;
        _theAnimation.enabled = true;

        // The flag is set before initializing, so later instances skip the probe.
        if (_animationNameInited == false)
        {
            _animationNameInited = true;
            InitAnimationName();
            InitTransitionAnimation();
        }

        // Starts a rifle standing idle immediately, so _theAnimation.isPlaying is true from the
        // first frame.
        _theAnimation.Play(IDLE(GripWeaponType.RIFLE, VantagePoint.CoverTypeEnum.CoverNone));

        _centerBoneTransform = Utils.FindTransform(transform, BONE_COLLIDER_NAME);
        _aimingBoneTransform = Utils.FindTransform(transform, BONE_AIMING_NAME);
        // Falls back to the centre bone, so GetAimingTargetLocation has a transform on rigs
        // without the aiming bone.
        if (_aimingBoneTransform == null)
        {
            _aimingBoneTransform = _centerBoneTransform;
        }
        _spineBoneTransform = Utils.FindTransform(transform, BONE_SPINE_NAME);
        _headBoneTransform = Utils.FindTransform(transform, BONE_HEAD_NAME);

        // The spine bone receives a capsule aligned with the bone's local X axis (direction 0),
        // 1.5 long with radius 0.25, offset 0.2 along that axis. Existing components are reused
        // rather than duplicated.
        CapsuleCollider groundCollider = _centerBoneTransform.gameObject.GetComponent<CapsuleCollider>();
        if (!groundCollider)
        {
            groundCollider = _centerBoneTransform.gameObject.AddComponent<CapsuleCollider>();
        }
        Rigidbody kinematicRigidbody = _centerBoneTransform.gameObject.GetComponent<Rigidbody>();
        if (!kinematicRigidbody)
        {
            kinematicRigidbody = _centerBoneTransform.gameObject.AddComponent<Rigidbody>();
        }
        // Kinematic, so physics never moves the animated bone while the collider follows it.
        kinematicRigidbody.isKinematic = true;
        groundCollider.radius = 0.25f;
        groundCollider.height = 1.5f;
        groundCollider.direction = 0;
        groundCollider.center = new Vector3(0.2f, 0, 0);

        // Each hit collider gets a RootResponder pointing at the hierarchy root, linking hits on
        // bone colliders back to the whole player object.
        RootResponder rootResponder = groundCollider.gameObject.AddComponent<RootResponder>();
        rootResponder.RootObject = transform.root.gameObject;

        // A separate child of the head bone carries a 0.15 radius sphere, so it follows the
        // animated head.
        GameObject headColliderGameObject = new GameObject("HeadCollider");
        headColliderGameObject.transform.parent = _headBoneTransform;
        headColliderGameObject.transform.localPosition = Vector3.zero;
        headColliderGameObject.transform.localRotation = Quaternion.identity;

        SphereCollider headCollider = headColliderGameObject.AddComponent<SphereCollider>();
        headCollider.center = new Vector3(-0.1f, 0, 0);
        headCollider.radius = 0.15f;

        RootResponder headrootResponder = headCollider.gameObject.AddComponent<RootResponder>();
        headrootResponder.RootObject = transform.root.gameObject;

        // Dummies are found by name. LateUpdate dereferences DummySwitchWeapon every frame, so the
        // rig must contain it.
        WeaponDummy = Utils.FindTransform(transform, DUMMY_WEAPON_NAME);
        WeaponDummyLeft = Utils.FindTransform(transform, DUMMY_WEAPON_NAME_LEFT);
        WeaponFlyingDummy = Utils.FindTransform(transform, DUMMY_WEAPON_NAME_FLY);
        DummySwitchWeapon = Utils.FindTransform(transform, DUMMY_WEAPON_LEFT_RIGHT_ARM);

        // Clears anything already parented under the right-hand weapon dummy.
        Utils.DestroyChildren(WeaponDummy);
        // The true argument includes inactive renderers, so objects activated later also have
        // light probes off.
        UseProbesApply(transform);

        // Blob shadows are used only when dynamic shadows are off.
        if (!NormandyQualityRenderSettings.UseDynamicShadows)
        {
            GameObject blobShadow =
                ResourcesManager.LoadAndInstantiateAsset<GameObject>("Assets/Resources/Prefabs/BlobShadow.prefab");
            blobShadow.transform.parent = transform;
            // The height is randomized between 0.001 and 0.021 above the model origin, so
            // overlapping blob shadows of different models are unlikely to share a plane.
            blobShadow.transform.localPosition = new Vector3(0, UnityEngine.Random.value * 0.02f + 0.001f, 0);
            blobShadow.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f); // Der magische Wert
        }

        // Resets aiming-reset state: coefficient 1 means one second per full reset if Update ran
        // without a ResetAimingAngles call.
        _resetVerticalRotationAngle = 0;
        _resetAimingAnglesTimeCoef = 1;
        _resetAimingAngles = false;
        _resetProgress = 0;

        _weaponInLeftHandLast = WeaponBindType.LeftHand;


        // Moves the model and all its children, including the colliders added above, onto the
        // player layer.
        Util.SetLayer(gameObject, true, Const.PlayerLayer);
    }

    void UseProbesApply(Transform rootTransform)
    {
        var renderers = rootTransform.GetComponentsInChildren<Renderer>(true);
        foreach (var renderer in renderers)
        {
            renderer.useLightProbes = false;
        }
    }

    /// <summary>
    /// Stores yaw in degrees and pitch in radians. Euler angles come back in 0..360, so aiming 30
    /// degrees up stores 330 degrees (about 5.76 rad), and LateUpdate's spine rotation by 330
    /// degrees equals rotating by -30.
    /// </summary>
    public override void SetLookDirection(Vector3 direction)
    {
        Quaternion orient = Quaternion.LookRotation(direction, Vector3.up);
        _horizontalRotationAngle = orient.eulerAngles.y;
        _verticalRotationAngle = Mathf.Deg2Rad * orient.eulerAngles.x;
    }

    /// <summary>
    /// Sets the transform's yaw directly. LateUpdate then overwrites the yaw with
    /// _horizontalRotationAngle, which this method does not change; only the pitch persists.
    /// </summary>
    public void LookAiming(float hor_angle, float vert_angle)
    {
        transform.eulerAngles = new Vector3(0, hor_angle, 0);
        _verticalRotationAngle = Mathf.Deg2Rad * vert_angle;
    }

    /// <summary>
    /// time in seconds.
    /// </summary>
    /// <param name="time"></param>
    public void ResetAimingAngles(float time)
    {
        // A zero or negative time is ignored, which also avoids the 1 / time division.
        if (time <= 0)
            return;
        // The current pitch is captured in degrees, because Update lerps with LerpAngle and
        // DeltaAngle, which work in degrees.
        _resetVerticalRotationAngle = Mathf.Rad2Deg * _verticalRotationAngle;
        _resetAimingAnglesTimeCoef = 1.0f / time;
        _resetAimingAngles = true;
    }

    /// <summary>
    /// World position of the aiming bone, or of the spine collider bone when the rig lacks it.
    /// </summary>
    public Vector3 GetAimingTargetLocation()
    {
        return _aimingBoneTransform.position;
    }

    /// <summary>
    /// Each call moves a fraction deltaTime * rotateSpeed of the remaining angle. At speed 5 and
    /// 0.02 s frames that is 10% per frame, so the rotation eases in. LateUpdate then replaces the
    /// yaw with _horizontalRotationAngle.
    /// </summary>
    public void RotateTo(Vector3 direction, float rotateSpeed)
    {
        Quaternion from = transform.rotation;
        Quaternion to = Quaternion.LookRotation(direction);
        transform.rotation = Quaternion.Slerp(from, to, Time.deltaTime*rotateSpeed);
    }

    public void RotateTo(Vector3 direction)
    {
        Quaternion to = Quaternion.LookRotation(direction);
        transform.rotation = to;
    }

    /// <summary>
    /// Switches the parent RootMotionSynchronizer to manual mode on this clip. Nothing in this
    /// class switches automatic choosing back on.
    /// </summary>
    void ResetRootMotion(string animName)
    {
        RootMotionSynchronizer rootMotionSynchronizer = gameObject.GetComponentInParent<RootMotionSynchronizer>();
        if (rootMotionSynchronizer != null)
        {
            rootMotionSynchronizer.AutomaticAnimationChoosing = false;
            rootMotionSynchronizer.ManualSelectPlayingAnimation(animName);
        }
    }

    void ReEvaluateRootMotion()
    {
        RootMotionSynchronizer rootMotionSynchronizer = gameObject.GetComponentInParent<RootMotionSynchronizer>();
        if (rootMotionSynchronizer != null)
        {
            rootMotionSynchronizer.ReEvaluate();
        }
    }

    /// <summary>
    /// Plays or cross-fades a clip without touching _waitAnimation. Fade time is zeroed when
    /// nothing is playing, because there is no pose to blend from.
    /// </summary>
    void StartAnimationWrapper(string animName, float crossfadeTime, bool stopAllAnimations, bool resetRootMotion)
    {
        if (resetRootMotion)
        {
            ResetRootMotion(animName);
        }

        if (!_theAnimation.isPlaying)
        {
            crossfadeTime = 0f;
        }

        // Approximately treats tiny fade values as zero, so these start instantly instead of
        // through a near-zero cross-fade.
        if (Mathf.Approximately(crossfadeTime, 0f))
        {
            if (stopAllAnimations)
            {
                // Stopping first rewinds every state, so the clip restarts from time 0 even if it
                // was already playing.
                _theAnimation.Stop();
                _theAnimation.Play(animName, PlayMode.StopAll);
                return;
            }
            
                // Plays with the default mode, which stops only clips on the same layer.
                _theAnimation.Play(animName);
                return;
            
        }
        if (stopAllAnimations)
        {
            _theAnimation.CrossFade(animName, crossfadeTime, PlayMode.StopAll);
        }
        else
        {
            _theAnimation.CrossFade(animName, crossfadeTime);
        }
    }

    /// <summary>
    /// Starts a clip and makes it the one LateUpdate watches for completion. Every Do* method that
    /// stores an end delegate goes through here.
    /// </summary>
    void DoAnimationWrapper(string animName, float crossfadeTime, bool stopAllAnimations, bool resetRootMotion)
    {
        _waitAnimation = animName;
        StartAnimationWrapper(animName, crossfadeTime, stopAllAnimations, resetRootMotion);
    }

    /// <summary>
    /// During a ragdoll death only the countdown runs; the effect delegate and aiming reset are
    /// paused.
    /// </summary>
    public void Update()
    {
        if (_isRagdollDead)
        {
            UpdateRagdollDeath();
            return;
        }

        if (_onAdditionalEffectDelegate != null)
            _onAdditionalEffectDelegate();

        if (_resetAimingAngles)
        {
            // Progress advances at 1 / time per second and clamps at 1. With a 0.5 s reset and 60
            // fps, it grows about 0.033 per frame and finishes in about 30 frames.
            _resetProgress = Mathf.Clamp(_resetProgress + _resetAimingAnglesTimeCoef*Time.deltaTime, 0, 1);
            _verticalRotationAngle = Mathf.LerpAngle(_resetVerticalRotationAngle, 0, _resetProgress);
            // Stops once the pitch is within 0.01 degree of zero, and resets progress for the next
            // ResetAimingAngles call.
            if (Mathf.Abs(Mathf.DeltaAngle(_verticalRotationAngle, 0)) < 0.01f)
            {
                _resetProgress = 0;
                _resetAimingAngles = false;
            }
            // Converts the lerped degrees back to the radians LateUpdate expects.
            _verticalRotationAngle = Mathf.Deg2Rad*_verticalRotationAngle;
        }
    }

    /// <summary>
    /// Hides renderers and disables colliders together, so a hidden model cannot be hit.
    /// </summary>
    public override void SetVisibility(bool visible)
    {
        Utils.SetVisibilityForGameObject(gameObject, visible);
        Utils.SetEnableGameObjectColliders(gameObject, visible);
    }

    /// <summary>
    /// Replaces the animated model with a physics ragdoll. It does nothing if a ragdoll already
    /// exists or no ragdoll prefab is configured; in the second case deleg is not called.
    /// </summary>
    public void RagdollDeath(AnimationEndedDelegate deleg)
    {
        if (_ragdollBody != null)
            return;

        if (SingletonMonoBehaviour<PlayerRoot>.Instance.RagdollDeadBody == null)
            return;

        // Ragdoll dead body creation 
        _ragdollBody =
            Instantiate(SingletonMonoBehaviour<PlayerRoot>.Instance.RagdollDeadBody, transform.position,
                transform.rotation) as GameObject;
        // Copies every bone transform, so the ragdoll starts in the model's current pose.
        Utils.CopyTransformsRecurse(transform, _ragdollBody.transform);

        // Player model disabling
        Utils.SetVisibilityForGameObject(gameObject, false);
        Utils.SetEnableGameObjectColliders(gameObject, false);

        // Uses the legacy rigidbody shortcut on the ragdoll root. The push is (forward + up) * 20;
        // for example, forward (0,0,1) gives a velocity of (0,20,20).
        if (_ragdollBody.rigidbody != null)
        {
            _ragdollBody.rigidbody.velocity = (transform.forward + Vector3.up)*20.0f;
        }

        // Remove helmet if exists
        Transform head = Utils.FindTransform(_ragdollBody.transform, BONE_HEAD_NAME);
        // If the model's helmet dummy has no children, every mesh renderer under the ragdoll's
        // head is hidden, so the ragdoll shows no helmet the player lacked.
        if (head != null && HelmetDummy.childCount <= 0)
        {
            var meshes = head.GetComponentsInChildren<MeshRenderer>();
            foreach (var mesh in meshes)
            {
                mesh.enabled = false;
            }
        }

        // The delegate runs after PlayerRoot's RagdollDeathTime seconds, counted down in
        // UpdateRagdollDeath.
        _deathTime = SingletonMonoBehaviour<PlayerRoot>.Instance.RagdollDeathTime;
        _onEndDelegate = deleg;
        _isRagdollDead = true;
    }

    /// <summary>
    /// Undoes RagdollDeath: destroys the ragdoll body, shows the model and re-enables its
    /// colliders. It then rebinds the current weapon to the right-hand dummy, which matches
    /// _weaponInLeftHandLast only when that is RightHand.
    /// </summary>
    public void RagdollRevive()
    {
        if (_ragdollBody != null)
        {
            Destroy(_ragdollBody);
            _ragdollBody = null;
        }

        // Player model enabling
        Utils.SetVisibilityForGameObject(gameObject, true);
        Utils.SetEnableGameObjectColliders(gameObject, true);

        if (SingletonMonoBehaviour<PlayerWeaponRoot>.Exists)
        {
            var weaponBehaviour = PlayerWeaponRoot.CurrentWeaponBehaviour;
            if (weaponBehaviour != null)
                weaponBehaviour.BindTo(WeaponDummy);
        }
    }

    /// <summary>
    /// The countdown advances only while a delegate is stored. When it expires, the ragdoll flag
    /// clears before the callback runs, so the callback can start revive animations that LateUpdate
    /// will process.
    /// </summary>
    void UpdateRagdollDeath()
    {
        if (_onEndDelegate != null)
        {
            if (_deathTime > 0)
            {
                _deathTime -= Time.deltaTime;
            }
            else
            {
                _isRagdollDead = false;
                _deathTime = 0;
                AnimationEndedDelegate del = _onEndDelegate;
                _onEndDelegate = null;
                del();
            }
        }
    }

    /// <summary>
    /// Runs after the animation has posed the bones for this frame. It fires the end delegate,
    /// applies yaw and spine pitch over the pose, then follows the animated weapon-switch dummy.
    /// </summary>
    void LateUpdate()
    {
        if (!LevelRoot.IsGameplayStarted)
        {
            return;
        }

        if (_isRagdollDead)
        {
            return;
        }

        bool calledAfterAnimation = false;

        // A clip counts as finished when it is no longer playing or its normalizedTime reaches 1.
        // A looping clip therefore triggers after its first cycle.
        if (_waitAnimation != null)
        {
            // If no delegate is stored, _waitAnimation stays set and is checked again every frame.
            if (_theAnimation.IsPlaying(_waitAnimation) == false || _theAnimation[_waitAnimation].normalizedTime >= 1.0)
                if (_onEndDelegate != null)
                {
                    // State is cleared before the callback, so a new Do* call made inside it keeps
                    // its own delegate and clip.
                    AnimationEndedDelegate del = _onEndDelegate;
                    _onEndDelegate = null;
                    _waitAnimation = null;
                    _onAdditionalEffectDelegate = null;
                    del();
                    calledAfterAnimation = true;
                }
        }

        {
            // Yaw comes only from _horizontalRotationAngle, which SetLookDirection writes, and
            // replaces any yaw set earlier in the frame.
            transform.eulerAngles = new Vector3(0, _horizontalRotationAngle, 0);
        }

        // The extra pitch is added only when the animation re-posed the spine this frame.
        // Otherwise the bone keeps last frame's rotation, and rotating again would accumulate.
        if (_theAnimation.isPlaying || calledAfterAnimation)
            _spineBoneTransform.Rotate(transform.right, _verticalRotationAngle*Mathf.Rad2Deg, Space.World);

        // Sent after the final pose is set, so listeners read bones with aiming pitch applied.
        GameMessenger.Send(GameMessenger.Messages.PlayerModelLateUpdated);

        // Reads the animated switch dummy's local y: negative selects the left hand, positive the
        // flying dummy, and zero the right hand.
        WeaponBindType weaponBindTypeCurrent = WeaponBindType.RightHand;
        if (DummySwitchWeapon.transform.localPosition.y < 0)
        {
            weaponBindTypeCurrent = WeaponBindType.LeftHand;
        }
        else if (DummySwitchWeapon.transform.localPosition.y > 0)
        {
            weaponBindTypeCurrent = WeaponBindType.Flying;
        }

        // Stationary guns are not rebound to hand dummies. Rebinding happens only on a change, so
        // the stored last type is updated only when a weapon was rebound.
        if (PlayerWeaponRoot.CurrentWeaponBehaviour &&
            !(PlayerWeaponRoot.CurrentWeaponBehaviour is StationaryGun) &&
            _weaponInLeftHandLast != weaponBindTypeCurrent)
        {
            switch (weaponBindTypeCurrent)
            {
                case WeaponBindType.LeftHand:
                    PlayerWeaponRoot.CurrentWeaponBehaviour.BindTo(WeaponDummyLeft);
                    break;
                case WeaponBindType.RightHand:
                    PlayerWeaponRoot.CurrentWeaponBehaviour.BindTo(WeaponDummy);
                    break;
                case WeaponBindType.Flying:
                    PlayerWeaponRoot.CurrentWeaponBehaviour.BindTo(WeaponFlyingDummy);
                    break;
            }
            _weaponInLeftHandLast = weaponBindTypeCurrent;
        }
    }

    /// <summary>
    /// Returns the throw start clip's normalizedTime while it plays, or 0 otherwise.
    /// </summary>
    public override float GetThrowGrenadeAnimationProgress(GripWeaponType weaponType,
        VantagePoint.CoverTypeEnum coverType)
    {
        if (_theAnimation.IsPlaying(THROW_GRENADE_START(weaponType, coverType)))
            return _theAnimation[THROW_GRENADE_START(weaponType, coverType)].normalizedTime;
        return 0.0f;
    }

    /// <summary>
    /// Reports the left run first, then the right run; the forward crouch run is not checked and
    /// yields 0.
    /// </summary>
    public override float VantagePointAnimationProgress(GripWeaponType weaponType)
    {
        if (_theAnimation.IsPlaying(RUN_CROUCH_LEFT(weaponType)))
            return _theAnimation[RUN_CROUCH_LEFT(weaponType)].normalizedTime;
        if (_theAnimation.IsPlaying(RUN_CROUCH_RIGHT(weaponType)))
            return _theAnimation[RUN_CROUCH_RIGHT(weaponType)].normalizedTime;
        return 0.0f;
    }

    /// <summary>
    /// Checks forward, left and right transitions in that order and returns the first one playing,
    /// or 0.
    /// </summary>
    public override float TransitionBeginAnimationProgress(GripWeaponType weaponType,
        VantagePoint.CoverTypeEnum coverType)
    {
        if (_theAnimation.IsPlaying(TRANSITION_TO_RUN_CROUCH(weaponType, coverType)))
            return _theAnimation[TRANSITION_TO_RUN_CROUCH(weaponType, coverType)].normalizedTime;
        if (_theAnimation.IsPlaying(TRANSITION_TO_RUN_CROUCH_LEFT(weaponType, coverType)))
            return _theAnimation[TRANSITION_TO_RUN_CROUCH_LEFT(weaponType, coverType)].normalizedTime;
        if (_theAnimation.IsPlaying(TRANSITION_TO_RUN_CROUCH_RIGHT(weaponType, coverType)))
            return _theAnimation[TRANSITION_TO_RUN_CROUCH_RIGHT(weaponType, coverType)].normalizedTime;
        return 0.0f;
    }

    /// <summary>
    /// Same order as TransitionEndAnimationLength below: left, right, then forward; 0 when none
    /// plays.
    /// </summary>
    public override float TransitionEndAnimationProgress(GripWeaponType weaponType,
        VantagePoint.CoverTypeEnum coverType)
    {
        if (_theAnimation.IsPlaying(FROM_RUN_CROUCH_LEFT(weaponType, coverType)))
            return _theAnimation[FROM_RUN_CROUCH_LEFT(weaponType, coverType)].normalizedTime;
        if (_theAnimation.IsPlaying(FROM_RUN_CROUCH_RIGHT(weaponType, coverType)))
            return _theAnimation[FROM_RUN_CROUCH_RIGHT(weaponType, coverType)].normalizedTime;
        if (_theAnimation.IsPlaying(FROM_RUN_CROUCH(weaponType, coverType)))
            return _theAnimation[FROM_RUN_CROUCH(weaponType, coverType)].normalizedTime;
        return 0.0f;
    }

    public override float TransitionEndAnimationLength(GripWeaponType weaponType,
        VantagePoint.CoverTypeEnum coverType)
    {
        if (_theAnimation.IsPlaying(FROM_RUN_CROUCH_LEFT(weaponType, coverType)))
            return _theAnimation[FROM_RUN_CROUCH_LEFT(weaponType, coverType)].length;
        if (_theAnimation.IsPlaying(FROM_RUN_CROUCH_RIGHT(weaponType, coverType)))
            return _theAnimation[FROM_RUN_CROUCH_RIGHT(weaponType, coverType)].length;
        if (_theAnimation.IsPlaying(FROM_RUN_CROUCH(weaponType, coverType)))
            return _theAnimation[FROM_RUN_CROUCH(weaponType, coverType)].length;
        return 0.0f;
    }


    public override float VantagePointAnimationLength(GripWeaponType weaponType)
    {
        if (_theAnimation.IsPlaying(RUN_CROUCH_LEFT(weaponType)))
            return _theAnimation[RUN_CROUCH_LEFT(weaponType)].length;
        if (_theAnimation.IsPlaying(RUN_CROUCH_RIGHT(weaponType)))
            return _theAnimation[RUN_CROUCH_RIGHT(weaponType)].length;
        return 0.0f;
    }

    /// <summary>
    /// Length in seconds of whichever to-run-crouch transition is playing, or 0.
    /// </summary>
    public float TransitionRotationAnimationLength(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        if (_theAnimation.IsPlaying(TRANSITION_TO_RUN_CROUCH(weaponType, coverType)))
            return _theAnimation[TRANSITION_TO_RUN_CROUCH(weaponType, coverType)].length;
        if (_theAnimation.IsPlaying(TRANSITION_TO_RUN_CROUCH_LEFT(weaponType, coverType)))
            return _theAnimation[TRANSITION_TO_RUN_CROUCH_LEFT(weaponType, coverType)].length;
        if (_theAnimation.IsPlaying(TRANSITION_TO_RUN_CROUCH_RIGHT(weaponType, coverType)))
            return _theAnimation[TRANSITION_TO_RUN_CROUCH_RIGHT(weaponType, coverType)].length;
        return 0.0f;
    }

    /// <summary>
    /// Run clips cross-fade without stopping other clips and keep automatic root motion.
    /// </summary>
    public override void StartRunCrouchLeft(GripWeaponType weaponType, AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(RUN_CROUCH_LEFT(weaponType), 0.3f, false, false);
        // Speed is set after starting, so the run plays at 0.75 of its authored rate; for example,
        // a 1.2 s clip lasts 1.6 s.
        _theAnimation[RUN_CROUCH_LEFT(weaponType)].speed = 0.75f;
    }

    public override void StartRunCrouchRight(GripWeaponType weaponType, AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(RUN_CROUCH_RIGHT(weaponType), 0.25f, false, false);
        _theAnimation[RUN_CROUCH_RIGHT(weaponType)].speed = 0.75f;
    }

    public override void StartRunCrouchForward(GripWeaponType weaponType, AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(RUN_CROUCH(weaponType), 0.25f, false, false);
        _theAnimation[RUN_CROUCH(weaponType)].speed = 0.75f;
    }

    /// <summary>
    /// Transitions start instantly with all other clips stopped, and the root-motion synchronizer
    /// is locked to this clip.
    /// </summary>
    public override void DoTransitionRunCrouch(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType,
        AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(TRANSITION_TO_RUN_CROUCH(weaponType, coverType), 0.0f, true, true);
    }

    public override void DoTransitionRunCrouchLeft(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType,
        AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(TRANSITION_TO_RUN_CROUCH_LEFT(weaponType, coverType), 0.0f, true, true);
    }

    public override void DoTransitionRunCrouchRight(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType,
        AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(TRANSITION_TO_RUN_CROUCH_RIGHT(weaponType, coverType), 0.0f, true, true);
    }

    /// <summary>
    /// Plays the cover entry from standing and a cover sound. CoverNone falls to no case and is
    /// silent.
    /// </summary>
    public override void DoTakeCover(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType,
        AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(FROM_STAND(weaponType, coverType), 0.0f, true, true);

        switch (coverType)
        {
            case VantagePoint.CoverTypeEnum.CoverSitting:
                MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_TAKE_SITTING_COVER, transform.position);
                break;
            case VantagePoint.CoverTypeEnum.CoverStandingLeft:
                MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_TAKE_STANDING_COVER, transform.position);
                break;
            case VantagePoint.CoverTypeEnum.CoverStandingRight:
                MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_TAKE_STANDING_COVER, transform.position);
                break;
        }
    }

    /// <summary>
    /// The end delegate fires after one cycle of the long idle.
    /// </summary>
    public override void DoSpecialIdle(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType,
        AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(SPECIAL_IDLE(weaponType, coverType), 0.25f, true, true);
    }

    /// <summary>
    /// Root motion is locked to the scope idle, but _waitAnimation is unchanged, so no completion
    /// is tracked for it.
    /// </summary>
    public override void StartScopeIdle(GripWeaponType weaponType)
    {
        StartAnimationWrapper(IDLE_SCOPE(weaponType), 0.1f, false, true);
    }

    public override void StartIdle(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        StartIdle(weaponType, coverType, 0.25f);
    }

    /// <summary>
    /// Sample evaluates the new state immediately, so bones read this frame already reflect the
    /// idle.
    /// </summary>
    public override void StartIdle(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, float timeFade)
    {
        StartAnimationWrapper(IDLE(weaponType, coverType), timeFade, false, true);
        _theAnimation.Sample();
    }

    /// <summary>
    /// Enters cover from a crouch run with a short 0.05 s fade. It samples the pose and then asks
    /// the synchronizer to re-evaluate against that pose.
    /// </summary>
    public override void DoTransitionFromRunCrouchLeft(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType,
        AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(FROM_RUN_CROUCH_LEFT(weaponType, coverType), 0.05f, false, true);
        _theAnimation.Sample();

        ReEvaluateRootMotion();
    }

    public override void DoTransitionFromRunCrouchRight(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType,
        AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(FROM_RUN_CROUCH_RIGHT(weaponType, coverType), 0.05f, false, true);
        _theAnimation.Sample();

        ReEvaluateRootMotion();
    }

    public override void DoTransitionFromRunCrouch(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType,
        AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(FROM_RUN_CROUCH(weaponType, coverType), 0.05f, false, true);
        _theAnimation.Sample();

        ReEvaluateRootMotion();
    }

    /// <summary>
    /// Mirror of DoTakeCover, using the take-off sounds; CoverNone is silent.
    /// </summary>
    public override void DoStand(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType,
        AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(TO_STAND(weaponType, coverType), 0.0f, true, true);

        switch (coverType)
        {
            case VantagePoint.CoverTypeEnum.CoverSitting:
                MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_TAKE_OFF_SITTING_COVER, transform.position);
                break;
            case VantagePoint.CoverTypeEnum.CoverStandingLeft:
                MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_TAKE_OFF_STANDING_COVER, transform.position);
                break;
            case VantagePoint.CoverTypeEnum.CoverStandingRight:
                MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_TAKE_OFF_STANDING_COVER, transform.position);
                break;
        }
    }

    /// <summary>
    /// Cross-fades directly with Unity's default fade, bypassing the wrapper, so neither root
    /// motion nor _waitAnimation changes.
    /// </summary>
    public override void StartIdle(GripWeaponType weaponType)
    {
        _theAnimation.CrossFade(IDLE(weaponType, VantagePoint.CoverTypeEnum.CoverNone));
    }

    public void DoStartThrowGrenade(GripWeaponType weaponType, AnimationEndedDelegate onEnd,
        VantagePoint.CoverTypeEnum coverType)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(THROW_GRENADE_START(weaponType, coverType), 0.0f, true, true);
    }

    /// <summary>
    /// Fraction of the throw start clip already played, as time / length; for example, 0.3 s into a
    /// 1.2 s clip gives 0.25.
    /// </summary>
    public float GetStartThrowGrenadeAnimationPart(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _theAnimation[THROW_GRENADE_START(weaponType, coverType)].time /
               _theAnimation[THROW_GRENADE_START(weaponType, coverType)].length;
    }

    public void DoEndThrowGrenade(GripWeaponType weaponType, AnimationEndedDelegate onEnd,
        VantagePoint.CoverTypeEnum coverType)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(THROW_GRENADE_END(weaponType, coverType), 0.0f, true, true);
    }

    public float GetEndThrowGrenadeAnimationPart(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _theAnimation[THROW_GRENADE_END(weaponType, coverType)].time /
               _theAnimation[THROW_GRENADE_END(weaponType, coverType)].length;
    }

    /// <summary>
    /// A shotgun ignores recoil type and uses the machine-gun table. Otherwise HARD_RECOIL and the
    /// default map to the same shot clip, and NONE maps to a no-recoil loop.
    /// </summary>
    string GetSingleShotAnimationName(bool inScope, WeaponType weaponType, GripWeaponType gripWeaponType,
        ERecoilAnimationType recoilType)
    {
        if (inScope)
        {
            if (weaponType == WeaponType.SHOTGUN)
            {
                return SHOTGUN_SHOT_IN_SCOPE();
            }
            switch (recoilType)
            {
                case ERecoilAnimationType.HARD_RECOIL:
                    return SHOT_IN_SCOPE_HARD(gripWeaponType);
                case ERecoilAnimationType.NONE:
                    return SHOT_NO_RECOIL_IN_SCOPE_LOOP(gripWeaponType);
                default:
                    return SHOT_IN_SCOPE(gripWeaponType);
            }
        }

        if (weaponType == WeaponType.SHOTGUN)
        {
            return SHOTGUN_SHOT();
        }
        switch (recoilType)
        {
            case ERecoilAnimationType.HARD_RECOIL:
                return SHOT_HARD(gripWeaponType);
            case ERecoilAnimationType.NONE:
                return SHOT_NO_RECOIL_LOOP(gripWeaponType);
            default:
                return SHOT(gripWeaponType);
        }
    }

    public override void DoSingleShot(bool inScope, WeaponType weaponType, GripWeaponType gripWeaponType,
        ERecoilAnimationType recoilType, AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        string animationName = GetSingleShotAnimationName(inScope, weaponType, gripWeaponType, recoilType);
        // Stopping and resetting speed to 1 rewinds the clip, so a repeated shot restarts from its
        // first frame.
        if (_theAnimation[animationName] != null)
        {
            _theAnimation[animationName].speed = 1f;
            _theAnimation.Stop(animationName);
        }
        DoAnimationWrapper(animationName, 0.0f, true, true);
    }

    /// <summary>
    /// Plays one shot, scaled to fit animTime, with a 0.3 s blend.
    /// </summary>
    public override void DoSingleShot(bool inScope, WeaponType weaponType, GripWeaponType gripWeaponType,
        ERecoilAnimationType recoilType, float animTime, AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        string animationName = GetSingleShotAnimationName(inScope, weaponType, gripWeaponType, recoilType);
        float blendTime = 0.3f;

        if (recoilType != ERecoilAnimationType.NONE)
        {
            if (_theAnimation[animationName] != null)
            {
                _theAnimation.Stop(animationName);
                // The clip is only sped up: speed becomes length / animTime when animTime is
                // shorter than the clip. For example, a 0.5 s clip with animTime 0.25 gets speed
                // 2. A zero, negative or longer animTime keeps speed 1.
                if (animTime <= 0 || _theAnimation[animationName].length < animTime)
                {
                    _theAnimation[animationName].speed = 1f;
                }
                else
                {
                    _theAnimation[animationName].speed = _theAnimation[animationName].length/animTime;
                }
            }
        }
        else
        {
            // A no-recoil clip that is already enabled keeps running untouched. onEnd has still
            // replaced the stored delegate above.
            if (_theAnimation[animationName] != null && _theAnimation[animationName].enabled)
                return;
        }
        DoAnimationWrapper(animationName, blendTime, true, true);
    }

    /// <summary>
    /// Falls back to SimpleDeath when no ragdoll prefab is configured, so RagdollDeath is only
    /// reached when it can create a body.
    /// </summary>
    public override void DoDeath(WeaponType weaponType, EDeathType deathType, AnimationEndedDelegate deleg)
    {
        if (SingletonMonoBehaviour<PlayerRoot>.Instance.RagdollDeadBody == null)
            deathType = EDeathType.SimpleDeath;

        switch (deathType)
        {
            case EDeathType.RagdollDeath:
                RagdollDeath(deleg);
                break;
            case EDeathType.SimpleDeath:
                DoSimpleDeath(weaponType, deleg);
                break;
            case EDeathType.SitDeath:
                DoSitDeath(weaponType, deleg);
                break;
        }
    }

    public void DoSimpleDeath(WeaponType weaponType, AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        // Speed and time are reset, so the death plays from the start at normal speed even after
        // SetCurrentAnimationSpeed.
        _theAnimation[DEATH()].speed = 1.0f;
        _theAnimation[DEATH()].time = 0;
        DoAnimationWrapper(DEATH(), 0.0f, true, true);
        return;
    }

    public void DoSitDeath(WeaponType weaponType, AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        _theAnimation[SIT_DEATH()].speed = 1.0f;
        _theAnimation[SIT_DEATH()].time = 0;
        DoAnimationWrapper(SIT_DEATH(), 0.0f, true, true);
        return;
    }

    /// <summary>
    /// Waits for the win clip resolved for this grip.
    /// </summary>
    public override void DoWin(GripWeaponType weaponType, AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(WIN(weaponType), 0.3f, true, true);
    }

    /// <summary>
    /// Tesla and flamethrower wins play their fixed clip names directly.
    /// </summary>
    public override void DoTeslaWin(AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(TeslaWinAnim, 0.3f, true, true);
    }

    public override void DoFlamethrowerWin(AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(FlamethrowerWinAnim, 0.3f, true, true);
    }

    /// <summary>
    /// Appends "_loop" to the resolved win name and stores no new delegate, so a pending one fires
    /// when the loop completes its first cycle.
    /// </summary>
    public override void DoWinLoop(GripWeaponType weaponType)
    {
        DoAnimationWrapper(WIN(weaponType) + "_loop", 0.3f, true, true);
    }

    public override void DoLose(AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper("loose", 0.3f, true, true);
    }

    public override void DoLoseLoop()
    {
        DoAnimationWrapper("loose_loop", 0.3f, true, true);
    }

    /// <summary>
    /// Maps each out-transition to its standing clip base name. Any other type gets the default
    /// "stand_orderRightArm".
    /// </summary>
    string GetTransitionAnimationName(VantagePoint.TransitionOutAnimationType type)
    {
        switch (type)
        {
            case VantagePoint.TransitionOutAnimationType.JumpOverHigh:
                return "stand_getOffWallHigh";
            case VantagePoint.TransitionOutAnimationType.JumpOverLow:
                return "stand_getOffWallLow";
            case VantagePoint.TransitionOutAnimationType.RunLeft:
                return "stand_toRunCrouchLeft";
            case VantagePoint.TransitionOutAnimationType.RunRight:
                return "stand_toRunCrouchRight";
            default:
                return "stand_orderRightArm";
        }
    }

    /// <summary>
    /// Fills _transitionAnim[grip, enum position] with weapon-prefixed names using the rif_
    /// fallback. Awake calls it after InitAnimationName for the first instance only.
    /// </summary>
    void InitTransitionAnimation()
    {
        Array types = Enum.GetValues(typeof (VantagePoint.TransitionOutAnimationType));
        for (int i = 0; i < types.Length; i++)
        {
            for (int j = 0; j < TakingCount; j++)
            {
                GripWeaponType weaponType = GetWeaponTypeForIndexTaking(j);
                string baseAnimationName = GetTransitionAnimationName((VantagePoint.TransitionOutAnimationType) types.GetValue(i));
                _transitionAnim[j, i] = CreateAnimationName(weaponType, baseAnimationName);
            }
        }
    }

    public override void DoTransitionAnim(GripWeaponType weaponType, VantagePoint.TransitionOutAnimationType transitionType,
                                            AnimationEndedDelegate deleg)
    {
        _onEndDelegate = deleg;
        if (transitionType == VantagePoint.TransitionOutAnimationType.JumpOverHigh ||
            transitionType == VantagePoint.TransitionOutAnimationType.JumpOverLow)
        {
            MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_PLAYER_JUMP);
        }
        // Jump-overs also play the jump sound before the clip starts.
        DoAnimationWrapper(_transitionAnim[GetIndexTakingForWeaponType(weaponType), (int) transitionType], 0.3f, true, true);
    }

    /// <summary>
    /// A ragdoll death is undone first, so the model is visible before the revive clip starts.
    /// STAY_REVIVE and RUN_REVIVE both use the CoverNone revive.
    /// </summary>
    public override void DoRevive(GripWeaponType weaponType, EDeathType deathType, EReviveType typeRevive,
        AnimationEndedDelegate deleg)
    {
        if (deathType == EDeathType.RagdollDeath)
        {
            RagdollRevive();
        }
        switch (typeRevive)
        {
            case EReviveType.SIT_REVIVE:
                DoRevive(weaponType, VantagePoint.CoverTypeEnum.CoverSitting, deleg);
                break;
            case EReviveType.LEFT_REVIVE:                
                DoRevive(weaponType, VantagePoint.CoverTypeEnum.CoverStandingLeft, deleg);
                break;
            case EReviveType.RIGHT_REVIVE:                
                DoRevive(weaponType, VantagePoint.CoverTypeEnum.CoverStandingRight, deleg);
                break;
            default:
                DoRevive(weaponType, VantagePoint.CoverTypeEnum.CoverNone, deleg);
                break;
        }
    }

    /// <summary>
    /// Rewinds and restores normal speed before playing, so the revive starts from its first frame.
    /// </summary>
    public void DoRevive(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        _theAnimation[REVIVE(weaponType, coverType)].speed = 1.0f;
        _theAnimation[REVIVE(weaponType, coverType)].time = 0;
        DoAnimationWrapper(REVIVE(weaponType, coverType), 0.0f, true, true);
        return;
    }

    /// <summary>
    /// True only while the awaited clip is the main SIMPLE reload. Start and end phases carry
    /// suffixes, and RIFLE_SC carries "Bullet", so neither matches.
    /// </summary>
    public bool PlayingReload(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType)
    {
        return _waitAnimation == RELOAD_WEAPON(weaponType, coverType, ReloadingType.SIMPLE);
    }

    /// <summary>
    /// Returns start, main and end lengths when all three clips exist. With only the main clip it
    /// returns {0, main, 0}, and with no main clip {0, 0, 0}.
    /// </summary>
    public override float[] GetReloadingSequenceLengths(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType,
        ReloadingType reloadingType)
    {
        string animationName = RELOAD_WEAPON(weaponType, coverType, reloadingType);
        
        AnimationClip clipStart = _theAnimation.GetClip(animationName + "_start");
        AnimationClip clipMain = _theAnimation.GetClip(animationName);
        AnimationClip clipEnd = _theAnimation.GetClip(animationName + "_end");

        // Unity objects convert to false when missing, so this requires all three clips.
        if (clipStart && clipMain && clipEnd)
        {
            return new[] {clipStart.length, clipMain.length, clipEnd.length};
        }
        
        return clipMain ? new[] {0f, clipMain.length, 0f} : new float[3];
    }

    /// <summary>
    /// Shares of the total reload time per phase; for example, 0.4, 1.2 and 0.4 s give 0.2, 0.6 and
    /// 0.2.
    /// </summary>
    public override float[] GetReloadingSequenceWeights(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType,
        ReloadingType reloadingType)
    {
        string animationName = RELOAD_WEAPON(weaponType, coverType, reloadingType);
        
        AnimationClip clipStart = _theAnimation.GetClip(animationName + "_start");
        AnimationClip clipMain = _theAnimation.GetClip(animationName);
        AnimationClip clipEnd = _theAnimation.GetClip(animationName + "_end");

        if (clipStart && clipMain && clipEnd)
        {
            // A total of zero cannot be divided, so each phase gets weight 1.
            float overallTime = clipStart.length + clipMain.length + clipEnd.length;
            return overallTime > 0 ? 
                new[] {clipStart.length/overallTime, clipMain.length/overallTime, clipEnd.length/overallTime} : 
                new[] {1f, 1f, 1f};
        }
        
        // With only a main clip, that phase carries the full weight. With no main clip, each phase
        // gets 1.
        return clipMain ? new[] {0f, 1f, 0f} : new[] {1f, 1f, 1f};
    }

    /// <summary>
    /// Plays one reload phase, chosen by suffix, stretched to animationDuration. The caller
    /// sequences Start, Main and End using the lengths and weights above.
    /// </summary>
    public override void DoReload(ReloadingPhase phase, GripWeaponType weaponType, AnimationEndedDelegate onEnd,
        VantagePoint.CoverTypeEnum coverType, float animationDuration, ReloadingType reloadingType)
    {
        string animationName = RELOAD_WEAPON(weaponType, coverType, reloadingType);
        switch (phase)
        {
            case ReloadingPhase.Start:
                animationName += "_start";
                break;
            case ReloadingPhase.Main:
                break;
            case ReloadingPhase.End:
                animationName += "_end";
                break;
        }
        // Speed is length / duration; for example, a 1.2 s clip in 0.6 s plays at speed 2.
        _theAnimation[animationName].speed = _theAnimation[animationName].length/animationDuration;
        DoAnimationWrapper(animationName, 0.0f, true, true);
        // Stored after the wrapper; LateUpdate still sees it, because completion is checked there
        // and not during the call.
        _onEndDelegate = onEnd;
    }

    public override void DoDistort(bool inScope, AnimationEndedDelegate onEnd, VantagePoint.CoverTypeEnum coverType,
        GripWeaponType weaponType, float animationDuration)
    {
        // A zero or negative duration skips the animation and calls onEnd synchronously.
        if (animationDuration <= 0)
        {
            onEnd();
            return;
        }
        // Stretches the distort clip to animationDuration, as DoReload does.
        _theAnimation[DISTORT_WEAPON(weaponType, coverType)].speed = _theAnimation[DISTORT_WEAPON(weaponType, coverType)].length/animationDuration;
        DoAnimationWrapper(DISTORT_WEAPON(weaponType, coverType), 0.0f, true, true);
        _onEndDelegate = onEnd;
    }

    /// <summary>
    /// Chooses the looping fire clip. Within each scope case HARD_RECOIL and the default give the
    /// same loop; NONE goes through the no-recoil accessors.
    /// </summary>
    string GetShotLoopAnimationName(GripWeaponType weaponType, bool inScope, ERecoilAnimationType recoilType)
    {
        if (inScope)
        {
            switch (recoilType)
            {
                case ERecoilAnimationType.HARD_RECOIL:
                    return SHOT_IN_SCOPE_LOOP(weaponType);
                case ERecoilAnimationType.NONE:
                    return SHOT_NONE_RECOIL_IN_SCOPE_LOOP(weaponType);
                default:
                    return SHOT_IN_SCOPE_LOOP(weaponType);
            }
        }
        switch (recoilType)
        {
            case ERecoilAnimationType.HARD_RECOIL:
                return SHOT_LOOP(weaponType);
            case ERecoilAnimationType.NONE:
                return SHOT_NONE_RECOIL_LOOP(weaponType);
            default:
                return SHOT_LOOP(weaponType);
        }
    }

    /// <summary>
    /// Starts the loop without changing _waitAnimation, so no end delegate is tied to it.
    /// </summary>
    public override void StartShootLoop(GripWeaponType weaponType, bool inScope, ERecoilAnimationType recoilType)
    {
        string animationName = GetShotLoopAnimationName(weaponType, inScope, recoilType);
        StartAnimationWrapper(animationName, 0.0f, false, true);
    }

    /// <summary>
    /// Only drops the callback; the awaited clip keeps playing, and _waitAnimation stays set until
    /// another clip replaces it.
    /// </summary>
    public override void CancelDelegate()
    {
        _onEndDelegate = null;
    }

    /// <summary>
    /// Slides into sitting cover without stopping other clips or fading.
    /// </summary>
    public void DoSlideInSittingCover(GripWeaponType weaponType, AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        DoAnimationWrapper(SLIDE_TO_SIT(weaponType, VantagePoint.CoverTypeEnum.CoverSitting), 0, false, true);
    }

    public override void DoArriveToCover(GripWeaponType weaponType, VantagePoint.CoverTypeEnum coverType, AnimationEndedDelegate onEnd)
    {
        // A pending callback is fired before being replaced. A delegate the callback stores is
        // then overwritten by onEnd.
        if (_onEndDelegate != null)
        {
            _onEndDelegate();
        }
        _onEndDelegate = onEnd;
        DoAnimationWrapper(ARRIVE_TO_COVER(weaponType, coverType), 0, true, true);
    }

    /// <summary>
    /// Blends the clip to full weight over 0 seconds, with no wrapper, so _waitAnimation and root
    /// motion keep referring to the previous clip.
    /// </summary>
    public void DoHelmetFlyOff(AnimationEndedDelegate onEnd)
    {
        _onEndDelegate = onEnd;
        _theAnimation.Blend(HELMET_FLY_OFF(), 1.0f, 0.0f);
    }

    /// <summary>
    /// Speed of the awaited clip before SetCurrentAnimationSpeed changed it;
    /// ResetCurrentAnimationSpeed restores it once.
    /// </summary>
    float _oldSpeed;
    bool _wasSpeedChanged;

    /// <summary>
    /// Applies only to the clip stored in _waitAnimation, and does nothing if that clip is not in
    /// the Animation.
    /// </summary>
    public override void SetCurrentAnimationSpeed(float speed)
    {
        if (_theAnimation[_waitAnimation] == null)
            return;
        _wasSpeedChanged = true;
        _oldSpeed = _theAnimation[_waitAnimation].speed;
        _theAnimation[_waitAnimation].speed = speed;
    }

    /// <summary>
    /// Restores at most once per change; the flag prevents restoring a stale value twice.
    /// </summary>
    public override void ResetCurrentAnimationSpeed()
    {
        if (_theAnimation[_waitAnimation] == null || !_wasSpeedChanged)
            return;
        _wasSpeedChanged = false;
        _theAnimation[_waitAnimation].speed = _oldSpeed;
    }
}
