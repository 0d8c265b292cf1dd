/*
 * Builds weapon data for player and AI weapons from the weapons config, loads AI shooting
 * parameters from XML, and searches the shop's nested groups for weapon items. The constructor
 * calls Reset, which clears the config and lists, registers the creators again, then loads. The
 * creators must be registered before LoadWeaponsFromConfig, because it passes the config to each
 * creator in turn. The shop lookups share the _tmpAllGroups buffer, which is refilled on every
 * search. The manager also gathers asset pack URLs for heroic events and for all configured
 * weapons.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

/// <summary>
/// класс для работы с референсами оружия и классами с данными оружия PlayerWeaponData
/// </summary>
public class WeaponManager : Singleton<WeaponManager>
{

    private const string AIHumanShootingParametersConfigFilename = "Assets/Configs/XML/AIHumanShootingParameters.xml";

    /// <summary>
    /// Each creator pairs a set of weapon types with a factory and receives one of the two data
    /// lists, _weapons or _aiHumanWeapons, as its target.
    /// </summary>
    private List<WeaponDataCreator> _weaponDataCreaters = new List<WeaponDataCreator>();
    private WeaponsConfig _weaponsConfig;

    //в эти два списка будет происходить загрузка согласно конфига weapons
    private readonly List<PlayerWeaponData> _weapons = new List<PlayerWeaponData>();
    private readonly List<AIHumanWeaponData> _aiHumanWeapons = new List<AIHumanWeaponData>();
    
    //параметры стрельбы для оружия
    private readonly List<AIHumanShootingParameters> _aiHumanShootingParameters = new List<AIHumanShootingParameters>();

    /// <summary>
    /// Scratch list of the groups matched by the latest search; GetAllShopGroupsByWeaponId returns
    /// a copy, so callers keep their result after the next search clears this list.
    /// </summary>
    private readonly List<ShopConfigGroup> _tmpAllGroups = new List<ShopConfigGroup>();

    public WeaponManager()
    {
        Reset();
    }

    public List<PlayerWeaponData> Weapons
    {
        get { return _weapons; }
    }

    public List<AIHumanWeaponData> AIHumanWeapons
    {
        get { return _aiHumanWeapons; }
    }

    public List<AIHumanShootingParameters> AIHumanShootingParameters
    {
        get { return _aiHumanShootingParameters; }
    }

    public WeaponsConfig WeaponsConfig
    {
        get { return _weaponsConfig; }
    }

    /// <summary>
    /// The config and all three lists are cleared before loading, so a reset starts from empty
    /// lists instead of adding to the previous load.
    /// </summary>
    public void Reset()
    {
        _weaponsConfig = null;
        _weapons.Clear();
        _aiHumanWeapons.Clear();
        _aiHumanShootingParameters.Clear();

        InitWeaponCreators();
        Init();
    }

    private void Init()
    {
        LoadConfig();
    }

    /// <summary>
    /// The method returns without adding anything when the filename is empty or the document fails
    /// to load. Each AIHumanShootingParams node under the AIHumanShootingParameters root becomes
    /// one entry, in document order.
    /// </summary>
    private void LoadShootingParams(string configFilename)
    {
        if (string.IsNullOrEmpty(configFilename))
        {
            return;
        }

        XmlDocument doc = Utils.LoadXMLConfig(configFilename);
        if (doc == null)
        {
            return;
        }

        XmlNodeList paramsList = doc.SelectNodes("AIHumanShootingParameters/AIHumanShootingParams");
        if (null == paramsList)
        {
            return;
        }

        foreach (XmlNode node in paramsList)
        {
            AIHumanShootingParameters param = new AIHumanShootingParameters();
            param.Load(node);
            _aiHumanShootingParameters.Add(param);
        }
    }

    private void LoadConfig()
    {
        LoadWeaponsFromConfig();
        LoadShootingParams(AIHumanShootingParametersConfigFilename);
    }
    
    private void InitWeaponCreators(){
        _weaponDataCreaters.Clear();

        // Rifle and machine gun share plain PlayerWeaponData. Both stationary types build
        // TurretData into the player list, and the AI types go to the AI list.
        _weaponDataCreaters.Add(new WeaponDataCreator(
            new List<WeaponType>{ WeaponType.RIFLE, WeaponType.MACHINE_GUN }, WeaponDataCreator.Create<PlayerWeaponData, PlayerWeaponData>, _weapons));
        _weaponDataCreaters.Add(new WeaponDataCreator(
            new List<WeaponType>{ WeaponType.ROCKET_LAUNCHER }, WeaponDataCreator.Create<BazookaPlayerWeaponData, PlayerWeaponData>, _weapons));
        _weaponDataCreaters.Add(new WeaponDataCreator(
            new List<WeaponType>{ WeaponType.FLAMETHROWER }, WeaponDataCreator.Create<FlamePlayerWeaponData, PlayerWeaponData>, _weapons));
        _weaponDataCreaters.Add(new WeaponDataCreator(
            new List<WeaponType>{ WeaponType.TANK }, WeaponDataCreator.Create<TankPlayerWeaponData, PlayerWeaponData>, _weapons));
		_weaponDataCreaters.Add(new WeaponDataCreator(
            new List<WeaponType>{ WeaponType.AIHUMAN_RIFLE, WeaponType.AIHUMAN_MACHINE_GUN }, WeaponDataCreator.Create<AIHumanWeaponData, AIHumanWeaponData>, _aiHumanWeapons));
        _weaponDataCreaters.Add(new WeaponDataCreator(
            new List<WeaponType>{ WeaponType.AIHUMAN_ROCKET_LAUNCHER }, WeaponDataCreator.Create<AIBazookaHumanWeaponData, AIHumanWeaponData>, _aiHumanWeapons));
        _weaponDataCreaters.Add(new WeaponDataCreator(
            new List<WeaponType>{ WeaponType.STATIONARY_MAXON }, WeaponDataCreator.Create<TurretData, PlayerWeaponData>, _weapons));
        _weaponDataCreaters.Add(new WeaponDataCreator(
            new List<WeaponType>{ WeaponType.STATIONARY_BROWING }, WeaponDataCreator.Create<TurretData, PlayerWeaponData>, _weapons));
        _weaponDataCreaters.Add(new WeaponDataCreator(
            new List<WeaponType>{ WeaponType.TESLA }, WeaponDataCreator.Create<TeslaCoilPlayerWeaponData, PlayerWeaponData>, _weapons));
    }

    private void LoadWeaponsFromConfig()
    {
        _weaponsConfig = global::WeaponsConfig.LoadInstance();

        foreach (WeaponDataCreator creator in _weaponDataCreaters){
            creator.Create(_weaponsConfig);
        }
    }

    /// <summary>
    /// Linear search; returns the first weapon with this id, or null.
    /// </summary>
    public PlayerWeaponData GetWeaponById(string id)
    {
        return Weapons.Find(w => w.Id == id);
    }

    public AIHumanWeaponData GetAIHumanWeaponById(string id)
    {
        return AIHumanWeapons.Find(w => w.Id == id);
    }

    public AIHumanShootingParameters GetShootingParamsByID(string id)
    {
        return AIHumanShootingParameters.Find(p => p.Id == id);
    }

    /// <summary>
    /// Runs a first-match search and returns the first group that recorded a match, or null when
    /// none did.
    /// </summary>
    public ShopConfigGroup GetShopGroupByWeaponId(string id){

		FindItemInGroups(id, false);
        return _tmpAllGroups.Count > 0 ? _tmpAllGroups[0] : null;
    }

    public List<ShopConfigGroup> GetAllShopGroupsByWeaponId(string id){

		FindItemInGroups(id, true);
        return new List<ShopConfigGroup>(_tmpAllGroups);
    }

	public CommonShopItem GetShopItemByWeaponId(string id){
		return FindItemInGroups(id, false);
	}

	/// <summary>
	/// Depth-first walk over the group tree. In each group, only references whose item is a
	/// WeaponShopItem are compared by id. A match records the item and appends the group. The walk
	/// then recurses into the group's subgroups.
	/// </summary>
	private void FindItemInGroups(string id, bool checkAllGroups, ref CommonShopItem resultItem, List<ShopConfigGroup> groups){

        foreach (ShopConfigGroup group in groups)
        {
            if(group.rawItemRefs != null)
            {
			    CommonShopItem item = null;
			    foreach (ShopConfigGroup.Reference wr in group.rawItemRefs)
			    {                
                    if(wr.item is WeaponShopItem)
                    {
                        item = wr.item as CommonShopItem;
                        if(item != null && item.id == id)
                        {
                            // In all-groups mode, each new match overwrites resultItem, so the
                            // item found last is the one returned.
                            resultItem = item;
                            _tmpAllGroups.Add(group);
                            if(!checkAllGroups)
                            {
                                // This return ends only the current call. When it is reached
                                // inside a recursive call, the caller's loop goes on with its
                                // remaining groups.
                                return;
                            }
                        }
                    }
			    }
            }
			if(group.groups != null){
				FindItemInGroups(id, checkAllGroups, ref resultItem, group.groups);
			}
		}
	}

	/// <summary>
	/// Clearing the buffer first makes _tmpAllGroups hold only this id's matches; the walk starts
	/// from the top-level groups of the shop config.
	/// </summary>
	private CommonShopItem FindItemInGroups(string id, bool checkAllGroups){
		_tmpAllGroups.Clear();
		CommonShopItem item = null;
		List<ShopConfigGroup> groups = MainSingleton.ShopData.ShopConfig.groups;
		FindItemInGroups(id, checkAllGroups, ref item, groups);
		return item;
	}

    public IList<string> GetAllPacksUrlsForEvents()
    {
        HashSet<string> packIds = new HashSet<string>();

        // The HashSet keeps one copy of each pack shared by several heroic events.
        for (int i = 0; i < Singleton<MissionsHelper>.Instance.HeroicEventsConfig.items.Count; i++ )
        {
            packIds.AddListToHashSet(AssetBundlePacksProvider.GetAllPacksForEntity(Singleton<MissionsHelper>.Instance.HeroicEventsConfig.items[i].HeroicEventID));
        }

        return AssetBundlePacksProvider.GetPackUrlsForPacks(packIds.ToList());
    }

    public IList<string> GetAllPacksUrlsForWeapons()
    {
        HashSet<string> packIds = new HashSet<string>();

        for (int i = 0; i < WeaponsConfig.items.Count; i++)
        {
            packIds.AddListToHashSet(AssetBundlePacksProvider.GetAllPacksForEntity(WeaponsConfig.items[i].id));
        }

        return AssetBundlePacksProvider.GetPackUrlsForPacks(packIds.ToList());

    }
	
	/// <summary>
	/// Only the two stationary types count here; IsGroundedWeapon adds the tank to them.
	/// </summary>
	public static bool IsWeaponTypeStationary(WeaponType weaponType){
		return weaponType == WeaponType.STATIONARY_BROWING || 
		weaponType == WeaponType.STATIONARY_MAXON;  
	}
	
	public static bool IsGroundedWeapon(WeaponType weaponType){
		return IsWeaponTypeStationary(weaponType) || 
			   weaponType == WeaponType.TANK;
	}
	
}
