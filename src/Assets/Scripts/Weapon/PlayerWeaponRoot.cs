using UnityEngine;

/// <summary>
/// The player's weapon in a mission. When a level is ready (Init_LevelRootReady) the weapon of the player's
/// current weapon data (or the mission's trial weapon) is made and installed; a stationary gun is installed while
/// the player mans it, then the own weapon again (SetCurrentWeapon). Installing a weapon sends WeaponInstalled, on
/// which the player takes it in hand. Also the clip of the installed weapon.
/// </summary>
public class PlayerWeaponRoot : SingletonMonoBehaviour<PlayerWeaponRoot>
{
    private PlayerWeaponBehaviour _currentWeapon;
    private PlayerWeaponBehaviour _playerWeapon;
    private PlayerWeaponData _playerWeaponData;

    public static PlayerWeaponBehaviour CurrentWeaponBehaviour
    {
        get { return Exists ? Instance._currentWeapon : null; }
    }

    public static WeaponType Type
    {
        get { return CurrentWeaponBehaviour != null ? CurrentWeaponBehaviour.WeaponType : WeaponType.NONE; }
    }

    public static GripWeaponType GripType
    {
        get { return CurrentWeaponBehaviour != null ? CurrentWeaponBehaviour.GripWeaponType : GripWeaponType.RIFLE; }
    }

    private static WeaponClip CurrentClip
    {
        get
        {
            PlayerWeaponBehaviour weapon = CurrentWeaponBehaviour;
            return weapon != null && weapon.BaseWeaponData != null ? weapon.BaseWeaponData.WeaponClip : null;
        }
    }

    public static float GetBulletsInClipCurWeapon()
    {
        WeaponClip clip = CurrentClip;
        return clip != null ? clip.BulletsInClip : 0f;
    }

    public static float GetClipSizeCurWeapon()
    {
        WeaponClip clip = CurrentClip;
        return clip != null ? clip.ClipSize : 0f;
    }

    public static bool IsClipFullCurWeapon()
    {
        WeaponClip clip = CurrentClip;
        return clip == null || clip.IsFull;
    }

    public static bool IsClipEmptyCurWeapon()
    {
        WeaponClip clip = CurrentClip;
        return clip != null && clip.IsEmpty;
    }

    public static bool NeedReloadCurWeapon()
    {
        WeaponClip clip = CurrentClip;
        return clip != null && clip.NeedReload;
    }

    // the weapon takes the player's model's place (a stationary gun, a tank)
    public static bool WeaponHidesModel()
    {
        return CurrentWeaponBehaviour != null && WeaponManager.IsGroundedWeapon(CurrentWeaponBehaviour.WeaponType);
    }

    protected override void Awake()
    {
        base.Awake();
        GameMessenger.Subscribe(GameMessenger.Messages.Init_LevelRootReady, this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessenger.Unsubscribe(GameMessenger.Messages.Init_LevelRootReady, this);
    }

    private void OnInit_LevelRootReady()
    {
        SetCurrentWeapon();
    }

    // the weapon data the player fights with: the mission's trial weapon, else the player's current weapon (the
    // mission screens choose it); in a mission that no mission screen started (the tutorial) his current weapon
    // becomes his weapon of the type of the mission's first blocking, as those screens would choose it
    private static PlayerWeaponData PlayerWeaponDataForMission()
    {
        MissionData mission = SingletonMonoBehaviour<LevelRoot>.Exists ? LevelRoot.Instance.LoadedMissionData : null;
        if (mission != null && !string.IsNullOrEmpty(mission.TrialWeapon))
        {
            PlayerWeaponData trial = Singleton<WeaponManager>.Instance.GetWeaponById(mission.TrialWeapon);
            if (trial != null)
            {
                return trial;
            }
        }

        if (!SingletonSpawningMonoBehaviour<MainSingleton>.Exists)
        {
            return null;
        }
        if (MainSingleton.PlayerData.CurrentWeapon == null && mission != null)
        {
            MainSingleton.PlayerData.CurrentWeapon = MainSingleton.PlayerData.GetWeaponDataForType(mission.GetWeaponTypeByBlockingId(0));
        }
        return MainSingleton.PlayerData.CurrentWeapon;
    }

    // installs the player's own weapon, making it if the weapon data changed or it was lost with its holder
    public void SetCurrentWeapon()
    {
        PlayerWeaponData weaponData = PlayerWeaponDataForMission();
        if (_playerWeapon == null || _playerWeaponData != weaponData)
        {
            if (_playerWeapon != null)
            {
                WeaponFactory.Kill(_playerWeapon);
            }

            _playerWeaponData = weaponData;
            _playerWeapon = WeaponFactory.Create(weaponData) as PlayerWeaponBehaviour;
            if (_playerWeapon != null)
            {
                _playerWeapon.transform.parent = transform;
            }
        }

        InstallWeapon(_playerWeapon);
    }

    public void InstallWeapon(PlayerWeaponBehaviour weapon)
    {
        if (weapon == null)
        {
            return;
        }

        if (_currentWeapon != null && _currentWeapon != weapon)
        {
            _currentWeapon.OnPlayerEndShooting();
        }

        _currentWeapon = weapon;
        GameMessenger.Send(GameMessenger.Messages.WeaponInstalled, weapon);
    }
}
