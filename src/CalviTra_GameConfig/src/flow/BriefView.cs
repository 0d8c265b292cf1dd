/*
 * Runs the pre-mission checks for a chosen mission and opens a popup to explain the first check
 * that fails. Init stores the MissionData, and InitPopup runs three gates in a fixed order: region
 * and weapon limits, then energy, then weapon power. The first gate that fails opens its popup and
 * stops the chain; if all three pass, the view returns to the map. Button handlers on those popups
 * close their popup and then either start the mission or send the player to an upgrade, store or
 * pack view. Several branches also set the player's current weapon to the one a blocking needs, so
 * that the upgrade and store views open on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BriefView : BaseView
{
    /// <summary>
    /// Opened by CheckPower; StartButtonPressed and ToUpgradeButtonPressed close it.
    /// </summary>
    private RequirementWeaponPowerPopup _requirementPopup;
    /// <summary>
    /// Opened by CheckWeaponsByRegion; the store handlers and StartButtonPressed close it.
    /// </summary>
    private RequirementWeaponPopup _reqPopup;
    private EnergyStatesPopup _energyPopup;

    /// <summary>
    /// Set by InitPopup and read by all three checks, by StartButtonPressed and by IsNeedOpen, so
    /// InitPopup must have run with a non-null mission first.
    /// </summary>
    private MissionData _missionData;

    /// <summary>
    /// Does nothing; setup happens through Init.
    /// </summary>
    public override void EnableView(bool enable, MapFlowScript.TypeView type, object param)
    {
    }

    /// <summary>
    /// The start button can come from either popup, so each popup that has been created is closed
    /// before the mission starts.
    /// </summary>
    private void StartButtonPressed()
    {
        if (null != _requirementPopup)
        {
            _requirementPopup.Close();
        }
        if (null != _reqPopup)
        {
            _reqPopup.Close();
        }

        _missionData.StartMission();
    }

    /// <summary>
    /// True when the hardest blocking is locked by power, which is the same test CheckPower uses to
    /// decide whether to open its popup.
    /// </summary>
    public bool IsNeedOpen()
    {
        return (_missionData.IsLockedByPower(_missionData.GetWorseBlockingId()));
    }

    /// <summary>
    /// Goes to the upgrade view for the current weapon, which CheckPower set to the weapon of the
    /// blocking it listed.
    /// </summary>
    private void ToUpgradeButtonPressed()
    {
        _requirementPopup.Close();
        MapFlowScript.GoToView(MapFlowScript.TypeView.UpgradeCurrentWeaponFromBrief);
    }

    /// <summary>
    /// Generic store action that CheckWeaponsByRegion sets first; it is replaced by
    /// ToStoreWeaponsButtonPressed once a requirement row gets a store target.
    /// </summary>
    private void ToStoreButtonPressed()
    {
        _reqPopup.Close();
        MapFlowScript.GoToView(MapFlowScript.TypeView.Weapons);
    }

    /// <summary>
    /// Opens the view chosen by GetOpenStoreInfo and passes its shop or pack item as the view
    /// parameter.
    /// </summary>
    private void ToStoreWeaponsButtonPressed(OpenStoreInfo info)
    {
        _reqPopup.Close();
        MapFlowScript.GoToView(info.typeView, info.param);
    }

    /// <summary>
    /// Builds one power-popup row for blocking indx: its colour, weapon type, the player's current
    /// GUI power for that type (0 if the player has no data for it), and a localized line that
    /// names the weapon and the blocking's difficulty points.
    /// </summary>
    private void AddRequirementWeaponPowerInfo(int indx)
    {
        RequirementInfo reqInfo = new RequirementInfo();
        reqInfo.color = _missionData.GetWeaponColorForBlocking(indx);
        reqInfo.weaponType = _missionData.GetWeaponTypeByBlockingId(indx);
        PlayerWeaponData weaponData = MainSingleton.PlayerData.GetWeaponDataForType(reqInfo.weaponType);
        reqInfo.currentWeaponPower = weaponData != null ? weaponData.guiPower : 0;
        reqInfo.textDescr = Zenmetor.Localization.Strings.GetStringFormat("{0} with {1} power is required",
                                                                     PlayerHelper.Config.GetWeaponNameLocByWeaponType(reqInfo.weaponType),
                                                                     _missionData.DifficultyPointsByIdx(indx));
        _requirementPopup.AddRequirementInfo(reqInfo);
    }

    /// <summary>
    /// Same row as AddRequirementWeaponPowerInfo, but for the region popup. regionIndex is printed
    /// as given (the caller passes the zero-based index plus one), and forceImposible replaces the
    /// blocking colour with IMPOSSIBLE_UP_COLOR.
    /// </summary>
    private void AddRequirementWeaponInfo(int regionIndex, int indx, bool forceImposible)
    {
        RequirementInfo reqInfo = new RequirementInfo();
        reqInfo.color = forceImposible ? MissionData.IMPOSSIBLE_UP_COLOR : _missionData.GetWeaponColorForBlocking(indx);
        reqInfo.weaponType = _missionData.GetWeaponTypeByBlockingId(indx);
        PlayerWeaponData weaponData = MainSingleton.PlayerData.GetWeaponDataForType(reqInfo.weaponType);
        reqInfo.currentWeaponPower = weaponData != null ? weaponData.guiPower : 0;
        reqInfo.textDescr = Zenmetor.Localization.Strings.GetStringFormat("Region {0} {1} with {2} power is required",
                                                                     regionIndex.ToString(),
                                                                     PlayerHelper.Config.GetWeaponNameLocByWeaponType(reqInfo.weaponType),
                                                                     _missionData.DifficultyPointsByIdx(indx));
        _reqPopup.AddRequirementInfo(reqInfo);
    }

    /// <summary>
    /// Maps a weapon type to the store category view opened from the brief. Stationary guns,
    /// flamethrower, tesla and tank share the special-ops view, and any unlisted type falls back to
    /// the general weapons view.
    /// </summary>
    private MapFlowScript.TypeView GetTypeViewByWeaponType(WeaponType wpType)
    {
        switch(wpType)
        {
            case WeaponType.RIFLE:
                return MapFlowScript.TypeView.RiflesFromBrief;
            case WeaponType.MACHINE_GUN:
                return MapFlowScript.TypeView.MachunegunsFromBrief;
            case WeaponType.ROCKET_LAUNCHER:
                return MapFlowScript.TypeView.BazookasFromBrief;
            case WeaponType.STATIONARY_MAXON:
            case WeaponType.STATIONARY_BROWING:
            case WeaponType.FLAMETHROWER:
            case WeaponType.TESLA:
            case WeaponType.TANK:
                return MapFlowScript.TypeView.SpecopsFromBrief;
        }

        return MapFlowScript.TypeView.Weapons;
    }

    /// <summary>
    /// Picks where the store button leads for one blocking. It uses a swap weapon item if
    /// MissionRecomendations returns one. Otherwise it uses a suitable weapon item when the type
    /// cannot come in a pack or the region already has a weapon. Failing both, it uses a suitable
    /// pack in the packs view.
    /// </summary>
    private OpenStoreInfo GetOpenStoreInfo(int regionIndex, WeaponType wpType, float power)
    {
        OpenStoreInfo info = new OpenStoreInfo();
        WeaponShopItem swapWeaponItem = MissionRecomendations.GetSwapWeaponItem(regionIndex, wpType, power);
        if(null != swapWeaponItem)
        {
            info.typeView = GetTypeViewByWeaponType(wpType);
            info.param = swapWeaponItem;
        }
        else if(false == MissionRecomendations.CanBeInPack(wpType) || MissionRecomendations.HasAnyWeaponForRegion(regionIndex))
        {
            info.param = MissionRecomendations.GetSiutableWeaponItem(regionIndex, wpType, power);
            info.typeView = GetTypeViewByWeaponType(wpType);
        }
        else
        {
            info.typeView = MapFlowScript.TypeView.PacksFromBrief;
            info.param = MissionRecomendations.GetSiutablePackItem(regionIndex);
        }

        return info;
    }

    /// <summary>
    /// Returns true when every blocking's weapon is owned, allowed in this region and powerful
    /// enough; otherwise it opens the region popup and returns false.
    /// </summary>
    private bool CheckWeaponsByRegion()
    {
        bool showStart = false;

        List<PlayerWeaponData> listWeaponsToUpdate = new List<PlayerWeaponData>();
        int regionIndex = RegionsHelper.RegionId2Index(_missionData.RegionID);
        for (int i = 0; i < _missionData.BlockingsList.Length; ++i)
        {
            PlayerWeaponData weaponData = MainSingleton.PlayerData.GetWeaponDataForType(_missionData.GetWeaponTypeByBlockingId(i));

            // A missing weapon is queued using the weapon manager's entry for that type and resets
            // showStart; a later failing blocking in a non-ladder mission can set it again.
            if (null == weaponData)
            {
                listWeaponsToUpdate.Add(Singleton<WeaponManager>.Instance.Weapons.Find(w => w.Type == _missionData.GetWeaponTypeByBlockingId(i)));
                showStart = false;
                continue;
            }

            WeaponShopItem item = MainSingleton.ShopData.ShopConfig.FindItemById(weaponData.WeaponData.id) as WeaponShopItem;
            // Compares the shop item's GUIParamMax power, not the player's current power. For
            // example, a value of 120 against 150 difficulty points queues the weapon.
            int powerForDifficulty = item.GUIParamMax[UpgradeTreeData.UpgradeStatsType.Power];
            // Story missions always apply region limits; ladder and heroic missions apply them
            // only when LadderWeaponResctictionByRegion is on.
            bool isLadderLike =
                (_missionData.Class == MissionClass.STORY) ||
                ((_missionData.Class == MissionClass.LADDER
                || _missionData.Class == MissionClass.HEROIC_DAILY
                || _missionData.Class == MissionClass.HEROIC_ELITE)
                && PlayerHelper.Config.LadderWeaponResctictionByRegion);

            // True when the region index lies outside the weapon's zero-based region range; for
            // example, range 2..4 with region index 5 gives true.
            bool goodRegion = isLadderLike && ((weaponData.FirstRegionFromZero > regionIndex) || (weaponData.LastRegionFromZero < regionIndex));

            if (goodRegion || powerForDifficulty < _missionData.DifficultyPointsByIdx(i))
            {
                listWeaponsToUpdate.Add(weaponData);
                // Only non-ladder missions can offer the start button, and only if this blocking
                // is not IMPOSSIBLE_UP. showStart is overwritten each time, so the last failing
                // blocking decides.
                if (!isLadderLike) { showStart = _missionData.GetDifficultTypeForBlocking(i) != MissionData.DifficultType.IMPOSSIBLE_UP; }
            }
        }
        if (0 < listWeaponsToUpdate.Count)
        {
            _reqPopup = RequirementWeaponPopup.Open();
            string topText = Zenmetor.Localization.Strings.GetStringFormat("{0}Weapon change required!{1}",
                                                                      UIUtil.ToNGUIString(MissionData.IMPOSSIBLE_UP_COLOR),
                                                                      UIUtil.ToNGUIString(Color.white));
            string subTitle = Zenmetor.Localization.Strings.GetStringFormat("To attempt this mission, you must equip a weapon that meets these criteria");
            _reqPopup.Init(topText, subTitle, showStart);
            // Cancel and the close button both lead back to the map through Close.
            _reqPopup.InitCancelButton(Zenmetor.Localization.Strings.GetString("IDS_CANCEL_BTN"), UIMainButton.Style.Back, Close);
            _reqPopup.SetCloseButtonAction(Close);

            // Starts with the generic weapons store; the loop below replaces it for the first
            // listed blocking.
            _reqPopup.InitStoreButton(Zenmetor.Localization.Strings.GetString("Store"), UIMainButton.Style.Positive, ToStoreButtonPressed);

            bool inited = false;
            // Story missions list every blocking, while other classes look at blocking 0 only.
            for (int i = 0; i < _missionData.BlockingsList.Length && (_missionData.Class == MissionClass.STORY || i < 1); ++i)
            {
                // The null check skips entries the first loop added when List.Find found no weapon
                // of that type. A blocking whose type was not queued gets no row.
                PlayerWeaponData weaponData = listWeaponsToUpdate.Find(w => w != null && w.Type == _missionData.GetWeaponTypeByBlockingId(i));
                if (null == weaponData)
                    continue;

                bool isLadderLike =
                    (_missionData.Class == MissionClass.STORY) ||
                    ((_missionData.Class == MissionClass.LADDER
                    || _missionData.Class == MissionClass.HEROIC_DAILY
                    || _missionData.Class == MissionClass.HEROIC_ELITE)
                    && PlayerHelper.Config.LadderWeaponResctictionByRegion);

                bool goodRegion = isLadderLike && ((weaponData.FirstRegionFromZero > regionIndex) || (weaponData.LastRegionFromZero < regionIndex));

                // Rows show a one-based region number and always use the impossible colour.
                AddRequirementWeaponInfo(regionIndex + 1, i, true);
                // The first listed blocking sets the current weapon and gives the store button its
                // target.
                if (false == inited)
                {
                    inited = true;
                    MainSingleton.PlayerData.CurrentWeapon = MainSingleton.PlayerData.GetWeaponDataForType(_missionData.GetWeaponTypeByBlockingId(i));
                    OpenStoreInfo info = GetOpenStoreInfo(regionIndex, _missionData.GetWeaponTypeByBlockingId(i), _missionData.DifficultyPointsByIdx(i));
                    // info is declared inside this block, so the lambda keeps this blocking's
                    // store target.
                    _reqPopup.InitStoreButton(Zenmetor.Localization.Strings.GetString("Store"), UIMainButton.Style.Positive, () => { ToStoreWeaponsButtonPressed(info); });
                }
            }

            if (showStart)
            {
                _reqPopup.InitStartButton(Zenmetor.Localization.Strings.GetString("PROCEED WITH CAUTION"), UIMainButton.Style.Proceed, StartButtonPressed);
            }

    
            // Returning false stops InitPopup before the energy and power checks run.
            return false;
        }
        return true;
    }

    /// <summary>
    /// Opens the energy popup with the mission's energy cost when the player lacks that much
    /// energy; closing it returns to the map.
    /// </summary>
    private bool CheckEnergy()
    {
        if (!MainSingleton.EnergyManager.IsEnoughEnergy(_missionData.energyCost))
        { 
            _energyPopup = EnergyStatesPopup.Open();
            _energyPopup.Init(_missionData.energyCost);
            _energyPopup.SetCloseButtonAction(Close);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Tests the hardest blocking against the player's power and, when it is locked, opens the
    /// power popup and returns false.
    /// </summary>
    private bool CheckPower()
    {
        int worseBlocking = _missionData.GetWorseBlockingId();
        if (_missionData.IsLockedByPower(worseBlocking))
        {
            _requirementPopup = RequirementWeaponPowerPopup.Open();

            // IMPOSSIBLE_UP hides the proceed button and picks the IMPOSSIBLE and RESTRICTED
            // texts; any other locked type gets the DIFFICULT texts.
            bool lockProceedButton = _missionData.GetDifficultTypeForBlocking(worseBlocking) == MissionData.DifficultType.IMPOSSIBLE_UP;
            Color missionColor = _missionData.GetWeaponColorForBlocking(worseBlocking);

            string topText = Zenmetor.Localization.Strings.GetStringFormat("THIS MISSION WILL BE {0}{1}{2} WITHOUT THE FOLLOWING:",
                                                                      UIUtil.ToNGUIString(missionColor),
                                                                      lockProceedButton ? Zenmetor.Localization.Strings.GetString("IMPOSSIBLE") : Zenmetor.Localization.Strings.GetString("DIFFICULT"),
                                                                      UIUtil.ToNGUIString(Color.white));

            string subTitle = Zenmetor.Localization.Strings.GetStringFormat(lockProceedButton ? Zenmetor.Localization.Strings.GetString("{0}CAUTION: MISSION RESTRICTED{1}") : Zenmetor.Localization.Strings.GetString("{0}CAUTION: DIFFICULT MISSION AHEAD{1}"),
                                                                       UIUtil.ToNGUIString(missionColor),
                                                                       UIUtil.ToNGUIString(Color.white));
            // subTitle goes in as the popup title and topText as its body text.
            _requirementPopup.Init(subTitle, topText, lockProceedButton);
            _requirementPopup.InitCancelButton(Zenmetor.Localization.Strings.GetString("IDS_CANCEL_BTN"), UIMainButton.Style.Back, Close);
            _requirementPopup.SetCloseButtonAction(Close);
            _requirementPopup.InitUpgradeButton(Zenmetor.Localization.Strings.GetString("UPGRADE NOW"), UIMainButton.Style.Positive, ToUpgradeButtonPressed);

            // Non-story missions show one row for the hardest blocking. Story missions show a row
            // for each blocking that is not EASY and take the current weapon from the first of
            // them.
            if(_missionData.Class != MissionClass.STORY)
            {
                if (!lockProceedButton)
                {
                    // The proceed button is offered only when the blocking is not IMPOSSIBLE_UP,
                    // and it is tinted with the mission colour.
                    _requirementPopup.InitStartButton(Zenmetor.Localization.Strings.GetString("PROCEED WITH CAUTION"), UIMainButton.Style.Proceed, missionColor, StartButtonPressed);
                }
                AddRequirementWeaponPowerInfo(worseBlocking);
                MainSingleton.PlayerData.CurrentWeapon = MainSingleton.PlayerData.GetWeaponDataForType(_missionData.GetWeaponTypeByBlockingId(worseBlocking));
            }
            else
            {
                bool cwInited = false;
                for(int i = 0; i < _missionData.BlockingsList.Length; ++i)
                {
                    if (_missionData.GetDifficultTypeForBlocking(i) != MissionData.DifficultType.EASY)
                    {
                        AddRequirementWeaponPowerInfo(i);
                        if (false == cwInited)
                        {
                            cwInited = true;
                            MainSingleton.PlayerData.CurrentWeapon = MainSingleton.PlayerData.GetWeaponDataForType(_missionData.GetWeaponTypeByBlockingId(i));
                        }
                    }
                }
            }

            return false;
        }
        return true;
    }

    private void InitPopup(MissionData missionData)
    {
        // A null argument keeps the previously stored mission, so the checks rerun on it.
        if (null != missionData)
        {
            _missionData = missionData;
        }

        // Each check opens at most one popup and the chain stops at the first failure, so a single
        // call shows no more than one popup.
        if (!CheckWeaponsByRegion())
            return;

        if (!CheckEnergy())
            return;

        if (!CheckPower())
            return;

        // Every check passed, so the view returns to the map.
        Close();
    }


    private void Close()
    {
        MapFlowScript.GoToView(MapFlowScript.TypeView.Map);
    }

    public void Init(MissionData missionData)
    {
        InitPopup(missionData);
    }

    /// <summary>
    /// Store target for the region popup's store button: the view to open and the item passed to
    /// it.
    /// </summary>
    class OpenStoreInfo
    {
        public MapFlowScript.TypeView typeView;
        public object param;
    }
}
