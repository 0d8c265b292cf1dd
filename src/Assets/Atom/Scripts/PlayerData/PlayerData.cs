/*
 * Holds one player's saved profile: currencies, powerup stocks, energy, equipped weapons and suit
 * pieces, armor, tutorial flags, offers, ad-reward state and mission statistics. The constructor
 * fills defaults from PlayerHelper.Config, then LoadSave overwrites them with saved values, after
 * CheckFeaturesVersions has migrated old save data. Most setters and mutators change the in-memory
 * value and then write it under a "Player." or "GameOptions." key with
 * StorageManagerCached.WriteCached; some also call Flush at once. Currency and per-amount-type
 * listeners are invoked after changes. Suit bonuses are memoized in a dictionary that is rebuilt
 * from the equipped pieces when a piece is equipped, and they feed health, damage reduction and ad
 * reward amounts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
using Zenmetor.RuntimeDataProtection;
using Zenmetor.Localization;

public class PlayerData
{
	/// <summary>
	/// Starts with an empty delegate so ReduceHardCurrency can raise it without a null check. It
	/// receives the amount actually removed, which is smaller than requested when the balance
	/// reaches zero.
	/// </summary>
	public event Action<int> HardCurrencySpended = delegate{};
	
	/// <summary>
	/// Invoked after soft, hard or gem currency changes and after AddSubscription. It starts
	/// unassigned, so every raiser null-checks it first.
	/// </summary>
	protected OnCurrencyChangedDelegate _onCurrencyChanged;

	public enum SCSource
	{
		IAP,
		Cheats,
		MysteryBox,
		LoseMission,
		WinMission,
		VideoAds,
		Pack,
		VIPEvent,
		DailyEvent,
		HeroicEvent,
		Gift,
		Other,
		None,
	}
	
	public enum HCSource
	{
		IAP,
		Tapjoy,
		Cheats,
		WinMission,
		OneTimePrize,
		MysteryBox,
		EventReward,
		VideoAds,
		TrialPay,
		Pack,
		LoseMission,
		Gift,
		VIPEvent,
		DailyEvent,
		HeroicEvent,
		Subscription,
		Other,
		None,
	}

    public enum GCSource
    {
        IAP,
        Cheats,
        Other,
        BonusFromIAP,
        EventReward,
        MysteryBox,
        WinMission,
        LoseMission,
        VideoAds,
        VIPEvent,
        DailyEvent,
        HeroicEvent      
    }
	
	public enum ItemSource
	{
		Cheats,
		MysteryBox,
		Pack,
		WinMission,
		LoseMission,
		VideoAds,
		DailyEvent,
		HeroicEvent,
		VIPEvent
	}
	
#region Init
	/// <summary>
	/// Construction runs Init, so creating an instance reads the whole profile from storage.
	/// </summary>
	public PlayerData()
	{
		Init();
	}
#endregion

#region Level
	protected OnLevelChangedDelegate _onLevelChanged;

	public delegate void OnLevelChangedDelegate(int delta, int newCount);
	
	public void AddLevelChangedDelegate(OnLevelChangedDelegate deleg) { _onLevelChanged += deleg; }
	public void RemoveLevelChangedDelegate(OnLevelChangedDelegate deleg) { _onLevelChanged -= deleg; }
#endregion
	
#region Breakthrough
	protected OnBreakthroughChangedDelegate _onBreakthroughChanged;
	
	public delegate void OnBreakthroughChangedDelegate(int newCount);

	public void AddBreakthroughChangedDelegate(OnBreakthroughChangedDelegate deleg) { _onBreakthroughChanged += deleg; }
	public void RemoveBreakthroughChangedDelegate(OnBreakthroughChangedDelegate deleg) { _onBreakthroughChanged -= deleg; }
#endregion
	
#region AmountChanged
	/// <summary>
	/// Every member except the last is an index into _amountChangedDelegates. AMOUNT_TYPES_COUNT
	/// sizes that array, so a new type must be placed before it, or registering for the new type
	/// goes out of range.
	/// </summary>
	public enum AmountType
	{
		NONE,
		GRENADE,
		BAZOOKA,
		MEDKIT,
		DAMAGE_BOOST,
		AIR_STRIKE,
		REVIVE,
		MISTERY_BOX,
		INFORMANT,
		CAMPAIGN_UNLOCK,
		ENERGY_DRINK,
		CUSTOM,
		ENERGY,
		ENERGY_EXTRA,
		AMOUNT_TYPES_COUNT,
	}
	
	public delegate void OnAmountChangedDelegate();
	
	/// <summary>
	/// Holds one multicast delegate slot per AmountType. A slot stays null until something
	/// registers, which is why each raiser checks for null before invoking.
	/// </summary>
	protected OnAmountChangedDelegate[] _amountChangedDelegates = new OnAmountChangedDelegate[(int)AmountType.AMOUNT_TYPES_COUNT];
	
	/// <summary>
	/// Combines the listener into the slot for that type. Adding the same listener twice makes it
	/// run twice per change, and each removal takes out one occurrence.
	/// </summary>
	public void AddAmountChangedDelegate(AmountType type, OnAmountChangedDelegate deleg)
	{
		_amountChangedDelegates[(int)type] += deleg;
	}
	
	public void RemoveAmountChangedDelegate(AmountType type, OnAmountChangedDelegate deleg)
	{
		_amountChangedDelegates[(int)type] -= deleg;
	}
#endregion

#region Currency
	public delegate void OnCurrencyChangedDelegate();

	public void AddCurrencyChangedDelegate(OnCurrencyChangedDelegate deleg) { _onCurrencyChanged += deleg; }
	public void RemoveCurrencyChangedDelegate(OnCurrencyChangedDelegate deleg) { _onCurrencyChanged -= deleg; }
#endregion
	
#region Tutorial
	/// <summary>
	/// Each hint flag is restored in LoadSave and written by its setter under a matching "Player."
	/// key, without an immediate flush.
	/// </summary>
	private bool _showedHintChangeCover;
	public bool ShowedHintChangeCover
	{
		get
		{
			return _showedHintChangeCover;
		}
		set
		{
			_showedHintChangeCover = value;
            StorageManagerCached.WriteCached("Player.ShowedHintChangeCover", _showedHintChangeCover);
		}
	}
	
	private bool _showedHintChangeCover2;
	public bool ShowedHintChangeCover2
	{
		get
		{
			return _showedHintChangeCover2;
		}
		set
		{
			_showedHintChangeCover2 = value;
            StorageManagerCached.WriteCached("Player.ShowedHintChangeCover2", _showedHintChangeCover2);
		}
	}

	private bool _showedHintUseMedKit;
	public bool ShowedHintUseMedKit
	{
		get
		{
			return _showedHintUseMedKit;
		}
		set
		{
			_showedHintUseMedKit = value;
            StorageManagerCached.WriteCached("Player.ShowedHintUseMedKit", _showedHintUseMedKit);
		}
	}

	private bool _showedHintTankBazooka;
	public bool ShowedHintTankBazooka
	{
		get
		{
			return _showedHintTankBazooka;
		}
		set
		{
			_showedHintTankBazooka = value;
            StorageManagerCached.WriteCached("Player.ShowedHintTankBazooka", _showedHintTankBazooka);
		}
	}
	
	private bool _showedHintTankGrenade;
	public bool ShowedHintTankGrenade
	{
		get
		{
			return _showedHintTankGrenade;
		}
		set
		{
			_showedHintTankGrenade = value;
            StorageManagerCached.WriteCached("Player.ShowedHintTankGrenade", _showedHintTankGrenade);
		}
	}
	
	/// <summary>
	/// True only when the change-cover, medkit, bazooka and grenade hints have all been shown. The
	/// second change-cover flag is not part of this check.
	/// </summary>
	public bool ShowedAllTutorialHints
	{
		get
		{
			return _showedHintChangeCover && _showedHintUseMedKit && _showedHintTankBazooka && _showedHintTankGrenade;
		}
	}
#endregion

#region OutfitBonuses
    // Map of suit bonuses by type (used as memoization, must be invalidated on changing suit)
    private List<SuitShopItem> _cachedSuitShopItems = null;
	/// <summary>
	/// Maps each suit attribute to its summed bonus. It is null until the first BuildSuitBonusMap,
	/// and each rebuild replaces it with a fresh dictionary, which drops anything
	/// AddHeroicSuitBonuses added before.
	/// </summary>
	private Dictionary<SuitAttributeType, int> _suitBonusMap = null;
	
	/// <summary>
	/// Fetches the suit items from the shop config on first use and reuses that same list for every
	/// later lookup.
	/// </summary>
	private List<SuitShopItem> suitShopItems
	{
		get{
			if(_cachedSuitShopItems == null)
			{
				_cachedSuitShopItems = MainSingleton.ShopData.ShopConfig.GetItemsByType<SuitShopItem>();	
			}
			return _cachedSuitShopItems;
		}
	}
	
	/// <summary>
	/// Reports whether the equipment that owns this buff is currently worn, matched by id. The
	/// candidates are the four suit pieces, the derived outfit and the current weapon.
	/// </summary>
	private bool AddBuffBonus(BuffData buffData)
	{
		if(EquippedHelmet != null && EquippedHelmet.id == buffData.OwnedEquipmentID) return true;
		if(EquippedHead != null && EquippedHead.id == buffData.OwnedEquipmentID) return true;
		if(EquippedChest != null && EquippedChest.id == buffData.OwnedEquipmentID) return true;
		if(EquippedLegs != null && EquippedLegs.id == buffData.OwnedEquipmentID) return true;
		if(EquippedOutfit != null && EquippedOutfit.id == buffData.OwnedEquipmentID) return true;
		if(_currentWeapon != null && _currentWeapon.Id == buffData.OwnedEquipmentID) return true;

		return false;
	}
	
	/// <summary>
	/// Returns the mission's heroic event buffs whose owning equipment is not worn. The list is
	/// empty when the mission has no such buffs, and null entries are skipped.
	/// </summary>
	public List<BuffData> GetMissingBuffs(MissionData selectedMission)
	{
		List<BuffData> missingBuffs = new List<BuffData>();
		
		BuffData[] heroicSuitBuffs = MainSingleton.LevelProgression.GetHeroicEventBuffs(selectedMission);
		if(heroicSuitBuffs == null)
			return missingBuffs;
			
		foreach(BuffData buffData in heroicSuitBuffs)
		{
			if(buffData == null)
				continue;
			if(!AddBuffBonus(buffData))
			{
				missingBuffs.Add(buffData);
			}
		}
	
		return missingBuffs;
	}
	
	/// <summary>
	/// For each buff whose equipment is worn, every int field of BuffData is added to the bonus
	/// map, under the SuitAttributeType whose name equals the field name. Enum.Parse throws if an
	/// int field has no attribute of the same name. The map must already exist, built by
	/// ResetSuitBonuses or GetSuitBonus. These additions last only until the next rebuild, for
	/// example when a piece is equipped.
	/// </summary>
	public void AddHeroicSuitBonuses(MissionData selectedMission)
	{
		FieldInfo[] fieldInfos = typeof(BuffData).GetFields (BindingFlags.Public
	                                                         | BindingFlags.NonPublic
	                                                         | BindingFlags.Instance);
		
		BuffData[] heroicSuitBuffs = MainSingleton.LevelProgression.GetHeroicEventBuffs(selectedMission);
		if(heroicSuitBuffs == null)
			return;
		
		foreach(BuffData buffData in heroicSuitBuffs)
		{
			if(buffData == null)
				continue; 
			
			if(AddBuffBonus(buffData))
			{
				foreach (FieldInfo info in fieldInfos)
				{
					FieldInfo fieldInfo = buffData.GetType().GetField(info.Name);
					// Only int fields carry bonus values; fields of other types are ignored.
					if(info.FieldType == typeof(int))
					{
						AddHeroicSuitBonus((SuitAttributeType)Enum.Parse(typeof(SuitAttributeType), info.Name),(int)fieldInfo.GetValue(buffData));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Adds to an existing entry or creates one, and skips NONE. With HEALTH_MAX already at 10,
	/// adding 5 leaves 15.
	/// </summary>
	private void AddHeroicSuitBonus(SuitAttributeType attributeType, int attributeValue)
    {
		Debug.Log("AddHeroicSuitBonus " + attributeType + " " + attributeValue);
        if (attributeType != SuitAttributeType.NONE)
        {
            if (_suitBonusMap.ContainsKey(attributeType))
            {
				_suitBonusMap[attributeType] = (int)_suitBonusMap[attributeType] + attributeValue;
            }
            else
            {
                _suitBonusMap.Add(attributeType, attributeValue);
            }
        }
    }
	
	/// <summary>
	/// Rebuilds the map from the equipped items only, which discards heroic bonuses added earlier.
	/// </summary>
	public void ResetSuitBonuses()
	{
		BuildSuitBonusMap();	
	}
    
    /// <summary>
    /// With no owned-piece list yet, this hands over to GiveDefaultSuit. That method equips the
    /// default pieces and calls back here, so the map is built on that path too. Otherwise it sums
    /// both attribute slots of each equipped piece and of the matching outfit. It may then move
    /// base energy above the maximum into extra energy, and it notifies ENERGY listeners.
    /// </summary>
    private void BuildSuitBonusMap()
    {
        if (_suitPieces == null)
        {
            GiveDefaultSuit();
            return;
        }

        _suitBonusMap = new Dictionary<SuitAttributeType, int>();
        // These local adders close over the new dictionary. NONE attributes add nothing, and the
        // same attribute on several items adds up: helmet DAMAGE_REDUCTION 2 plus chest
        // DAMAGE_REDUCTION 3 gives 5.
        Action<SuitAttributeType, int> BuildSuitBonus = delegate(SuitAttributeType attributeType, int attributeValue)
        {
            if (attributeType != SuitAttributeType.NONE)
            {
                if (_suitBonusMap.ContainsKey(attributeType))
                {
                    _suitBonusMap[attributeType] +=  attributeValue;
                }
                else
                {
                    _suitBonusMap.Add(attributeType, attributeValue);
                }
            }
        };

        Action<SuitShopItem> BuildSuitPartBonus = delegate(SuitShopItem ssItem)
        {
            // A null item is skipped. That covers a stored id with no matching shop item, and
            // EquippedOutfit, which is null unless all four pieces belong to one outfit.
            if (ssItem != null)
            {
                BuildSuitBonus(ssItem.attributeType1, ssItem.attributeValue1);
                BuildSuitBonus(ssItem.attributeType2, ssItem.attributeValue2);
            }
        };

        BuildSuitPartBonus(EquippedHelmet);
		BuildSuitPartBonus (EquippedHead);
        BuildSuitPartBonus(EquippedChest);
        BuildSuitPartBonus(EquippedLegs);

        BuildSuitPartBonus(EquippedOutfit);  // Outfits also provide a bonus

		// Base energy can exceed the maximum, for example when it was loaded from storage, which
		// does not clamp. With EnergyMax 100, base 130 and extra 10, the test holds because 10 +
		// 100 < 130. Base is set to 100, and AddEnergy(30, true) moves the 30 into extra, giving
		// 40.
		if((EnergyBase > PlayerHelper.EnergyMax) && (EnergyExtra + PlayerHelper.EnergyMax < EnergyBase))
		{
			int delta = EnergyBase - PlayerHelper.EnergyMax;
			EnergyBase = PlayerHelper.EnergyMax;
			// add extra energy:
			AddEnergy(delta, true);
		}

        // That move leaves EnergySum unchanged, so AddEnergy's own notification does not fire;
        // listeners are called here explicitly.
        if (_amountChangedDelegates[(int)AmountType.ENERGY] != null)
            _amountChangedDelegates[(int)AmountType.ENERGY]();
    }
	
    #endregion

    #region Default suit
    /// <summary>
    /// Ids of the suit pieces the player owns. It stays null until loaded or granted, and the
    /// Equipped* getters and IsOwned call GiveDefaultSuit while it is null.
    /// </summary>
    private List<string> _suitPieces;

    /// <summary>
    /// Starts a new owned list holding every non-outfit piece of the configured default outfit.
    /// Each piece is equipped by its piece type and its id is saved, then the bonus map is built.
    /// Calling this again replaces the owned list with only the default pieces.
    /// </summary>
    private void GiveDefaultSuit()
    {
        _suitPieces = new List<string>();

        string outfitId = PlayerHelper.Config.DefaultSuitId;

        foreach (SuitShopItem ssItem in suitShopItems)
        {
            // Outfit entries are excluded because an outfit counts as owned through its pieces
            // (see IsOwned). Piece types other than the four handled below join the owned list but
            // are not equipped.
            if (ssItem.pieceType != SuitPieceType.OUTFIT && ssItem.outfitId == outfitId)
            {
                _suitPieces.Add(ssItem.id);

                switch (ssItem.pieceType)
                {
				case SuitPieceType.HELMET:
					_equippedHelmetId = ssItem.id;
					StorageManagerCached.WriteCached("Player.EquippedHelmetId", ssItem.id);
                    break;
				case SuitPieceType.HEAD:
					_equippedHeadId = ssItem.id;
					StorageManagerCached.WriteCached("Player.EquippedHeadId", ssItem.id);
					break;
                case SuitPieceType.CHEST:
                        _equippedChestId = ssItem.id;
                        StorageManagerCached.WriteCached("Player.EquippedChestId", ssItem.id);
                        break;
                case SuitPieceType.LEGS:
                        _equippedLegsId = ssItem.id;
                        StorageManagerCached.WriteCached("Player.EquippedLegsId", ssItem.id);
                        break;
                }
            }
        }

        // The owned list is written once, after the loop, rather than per piece.
        StorageManagerCached.WriteCached("Player.SuitPieces", _suitPieces);

        BuildSuitBonusMap();
    }
    #endregion
	
    #region Pieces/Outfits
    /// <summary>
    /// For a piece, the result is true only when the piece itself and every other piece of the same
    /// outfit are owned. For an outfit item it is just IsOwned, which already checks all its
    /// pieces.
    /// </summary>
    public bool IsOutfitComplete(SuitShopItem suitShopItem)
    {
        bool result = IsOwned(suitShopItem);

        // Checks if all items of a given outfit type are owned
        if (suitShopItem.pieceType != SuitPieceType.OUTFIT)
        {
            foreach (SuitShopItem ssItem in suitShopItems)
            {
                if (ssItem.pieceType != SuitPieceType.OUTFIT && ssItem.outfitId == suitShopItem.outfitId && _suitPieces.FindIndex(piece => (piece == ssItem.id)) == -1)
                {
                    result = false; 
                    break;       
                }
            }
       
        }
        return result;
    }
    /// <summary>
    /// An outfit is owned when every non-outfit item whose outfitId equals the outfit's id is in
    /// the owned list, so an outfit with no pieces in the config counts as owned. Any other item is
    /// owned when its id is in the list.
    /// </summary>
    public bool IsOwned(SuitShopItem suitShopItem)
    {
        if (_suitPieces == null)
        {
            GiveDefaultSuit();
        }

        // Check if all items of a given outfit type are owned
        if (suitShopItem.pieceType == SuitPieceType.OUTFIT)
        {
            foreach (SuitShopItem ssItem in suitShopItems)
            {
                if (ssItem.pieceType != SuitPieceType.OUTFIT && ssItem.outfitId == suitShopItem.id && _suitPieces.FindIndex(piece => (piece == ssItem.id)) == -1)
                {                   
                    return false;                                
                }
            }

            return true;
        }

        return (_suitPieces.FindIndex(piece => (piece == suitShopItem.id)) != -1);
    }

    /// <summary>
    /// Ids of the equipped pieces, loaded in LoadSave. An id with no matching shop item makes the
    /// matching getter return null.
    /// </summary>
    private string _equippedHelmetId = string.Empty;

    private string _equippedHeadId = string.Empty;

    private string _equippedChestId = string.Empty;

    private string _equippedLegsId = string.Empty;

	/// <summary>
	/// The getter looks the piece up in the cached shop list on every read. The setter saves the
	/// id, then adds the piece to the owned list if needed, saving and flushing that list, and
	/// rebuilds the bonus map. Equipping is therefore also how a piece becomes owned. The head,
	/// chest and legs properties follow the same pattern.
	/// </summary>
	public SuitShopItem EquippedHelmet
    {
       get
        {
            if (_suitPieces == null)
            {
                GiveDefaultSuit();
            }

			return suitShopItems.Find(item => item.id == _equippedHelmetId);
        }
        set
        {
			_equippedHelmetId = value.id;
			StorageManagerCached.WriteCached("Player.EquippedHelmetId", _equippedHelmetId);
			
            if (IsOwned(value) == false)
            {
				_suitPieces.Add(value.id);
                StorageManagerCached.WriteCached("Player.SuitPieces", _suitPieces);
                StorageManagerCached.Flush();
            }
		
			BuildSuitBonusMap();
        }
    }

	public SuitShopItem EquippedHead
	{
        get
        {
            if (_suitPieces == null)
            {
                GiveDefaultSuit();
            }

			return suitShopItems.Find(item => item.id == _equippedHeadId);
        }
        set
        {
			_equippedHeadId = value.id;
			StorageManagerCached.WriteCached("Player.EquippedHeadId", _equippedHeadId);
			
            if (IsOwned(value) == false)
            {
				_suitPieces.Add(value.id);
                StorageManagerCached.WriteCached("Player.SuitPieces", _suitPieces);
                StorageManagerCached.Flush();
            }
		
			BuildSuitBonusMap();
        }
	}
	
	public SuitShopItem EquippedChest
    {
        get
        {
            if (_suitPieces == null)
            {
                GiveDefaultSuit();
            }

			return suitShopItems.Find(item => item.id == _equippedChestId);
        }
        set
        {
			_equippedChestId = value.id;
			StorageManagerCached.WriteCached("Player.EquippedChestId", _equippedChestId);
			
            if (IsOwned(value) == false)
            {
				_suitPieces.Add(value.id);
                StorageManagerCached.WriteCached("Player.SuitPieces", _suitPieces);
                StorageManagerCached.Flush();
            }
			
			BuildSuitBonusMap();
        }
    }

	public SuitShopItem EquippedLegs
    {
        get
        {
            if (_suitPieces == null)
            {
                GiveDefaultSuit();
            }

			return suitShopItems.Find(item => item.id == _equippedLegsId);
        }
        set
        {
			_equippedLegsId = value.id;
			StorageManagerCached.WriteCached("Player.EquippedLegsId", _equippedLegsId);
			
			if (IsOwned(value) == false)
            {
				_suitPieces.Add(value.id);
                StorageManagerCached.WriteCached("Player.SuitPieces", _suitPieces);
                StorageManagerCached.Flush();
            }
		
			BuildSuitBonusMap();
        }
    }

	/// <summary>
	/// Derived, not stored. When all four pieces are present and share the helmet's outfitId, it
	/// returns the shop item whose id equals that outfitId; otherwise it returns null. There is no
	/// setter, so an outfit is worn by equipping its four pieces.
	/// </summary>
	public SuitShopItem EquippedOutfit
    {
        get
        {
            if (_suitPieces == null)
            {
                GiveDefaultSuit();
            }

            if (EquippedHelmet == null || EquippedHead == null || EquippedChest == null || EquippedLegs == null)
            {
                return null;
            }

            string outfitId = EquippedHelmet.outfitId;         
			if (outfitId == EquippedHead.outfitId && outfitId == EquippedChest.outfitId && outfitId == EquippedLegs.outfitId)
            {
                return suitShopItems.Find(item => item.id == outfitId);
            }

            return null;
        }
    }

    /// <summary>
    /// Builds a new array on each read, in helmet, head, chest, legs order, without the outfit.
    /// Entries can be null.
    /// </summary>
    public SuitShopItem[] EquippedSuitItems
	{
	    get
	    {
	        return new SuitShopItem[]
	        {
	            EquippedHelmet,
	            EquippedHead,
                EquippedChest,
                EquippedLegs
	        };
	    }
	}
    #endregion

    #region Suit bonus
    /// <summary>
    /// Builds the map on first use, then returns the summed value for the attribute, or 0 when no
    /// worn item grants it.
    /// </summary>
    public int GetSuitBonus(SuitAttributeType suitAttributeType)
    {
        if (_suitBonusMap == null)
        {
            BuildSuitBonusMap();
        }
      
        int bonusValue= 0;
        if (_suitBonusMap.TryGetValue(suitAttributeType, out bonusValue))
        {
            return bonusValue;
        }
        else
        {
            return 0;
        }
    }
	#endregion

    #region armor
    [SerializeField]private string _currentArmorId = "none";
	/// <summary>
	/// Always returns null, whatever _currentArmorId holds.
	/// </summary>
	public ArmorData CurrentArmor // for now no armor
	{
		get { return null; }
	}

	/// <summary>
	/// Invoked from SetCurrentArmorId with each armor id whose equipped state may have changed.
	/// </summary>
	public GUIUtils.OnDurabilityItemEquipChangedDelegate OnArmorEquipStateChanged;

	/// <summary>
	/// Does nothing while the armor table is null. An existing entry is overwritten and then
	/// floored at zero; a new id is added with the count as given. The table is written with
	/// WriteCachedNoDirty rather than WriteCached.
	/// </summary>
	public void SetArmorUsesCount(string id, int count)
	{
		if(_armors == null)
			return;
		
		if(_armors.ContainsKey(id)) {
			_armors[id] = count;
			
			if(_armors[id] < 0)
				_armors[id] = 0;
		}
		else {
			_armors.Add(id, count);
		}
		
		StorageManagerCached.WriteCachedNoDirty ("Player.Armors", _armors);
	}

	public int GetArmorUsesCount(string id)
	{
		if(_armors == null)
			return 0;
		
		if(_armors.ContainsKey(id))
			return _armors[id];
		
		return 0;
	}
	
	/// <summary>
	/// Listeners hear the new id first, then the previous id when it differs. With no listener
	/// attached, the id is only stored.
	/// </summary>
	public void SetCurrentArmorId(string id)
	{
		string prevArmorId = _currentArmorId;
		_currentArmorId = id;
		if(OnArmorEquipStateChanged != null)
		{
			OnArmorEquipStateChanged(_currentArmorId);
			if(!_currentArmorId.Equals(prevArmorId))
				OnArmorEquipStateChanged(prevArmorId);
		}
		
		StorageManagerCached.WriteCached("Player.CurrentArmorId", _currentArmorId);
	}

	/// <summary>
	/// Maps an armor id to its remaining uses. LoadSave creates an empty table when none is saved.
	/// </summary>
	private XmlDictionary<string, int> _armors;

	/// <summary>
	/// Unequipping switches to the configured default armor id, so listeners hear about the default
	/// id and the previously worn id.
	/// </summary>
	public void UnequipCurrentArmor()
	{
		SetCurrentArmorId(PlayerHelper.Config.DefaultArmorId);
	}
	#endregion

    #region Weapon
	// item of _playerWeaponDatas may be null if weapon is not loaded by specific reason
	// use GetWeaponDataFromSlot methods
    private PlayerWeaponData[] _playerWeaponDatas = new PlayerWeaponData[PlayerHelper.Config.WeaponTypes.Length];

    /// <summary>
    /// The weapon in active use, which need not be in a slot. CorrectCurrentWeapon keeps it in step
    /// when its slot is replaced.
    /// </summary>
    private PlayerWeaponData _currentWeapon;

    /// <summary>
    /// Called from LoadSave for each slot. A weapon found by id but not yet purchased is bought
    /// with Purchase(false), which sets weaponPurchased so LoadSave flushes. Every found weapon is
    /// marked equipped. An unknown id leaves the slot null.
    /// </summary>
    private void LoadWeapon(int i, string weaponId, ref bool weaponPurchased)
    {
        _playerWeaponDatas[i] = Singleton<WeaponManager>.Instance.GetWeaponById(weaponId);

        if (_playerWeaponDatas[i] != null)
        {
            if (!_playerWeaponDatas[i].Purchased)
            {
                weaponPurchased = true;

                _playerWeaponDatas[i].Purchase(false);
            }

            if (!_playerWeaponDatas[i].Equiped)
            {
                _playerWeaponDatas[i].SetEquiped(true);
            }
        }
    }

	/// <summary>
	/// Maps the weapon type to a slot index through the config. An index outside the slot array
	/// gives null.
	/// </summary>
	public PlayerWeaponData GetWeaponDataForType(WeaponType type)
	{
		int i = PlayerHelper.Config.WeaponTypeToIndex(type);
		
		return GetWeaponDataFromSlot(i);
	}
	
	public void SetWeaponDataForType(WeaponType type, PlayerWeaponData data)
	{
		int i = PlayerHelper.Config.WeaponTypeToIndex(type);
		
		SetWeaponInSlot(i, data);
	}
	
	/// <summary>
	/// Returns null both for an out-of-range index and for an empty slot, so callers need a single
	/// null check.
	/// </summary>
	public PlayerWeaponData GetWeaponDataFromSlot(int indexSlot)
	{
		if(indexSlot < 0 || indexSlot >= _playerWeaponDatas.Length)
		{
			return null;
		}
		
		return _playerWeaponDatas[indexSlot];
	}
	
	/// <summary>
	/// Out-of-range slots are ignored silently. The old weapon is unequipped before the new one is
	/// equipped. CorrectCurrentWeapon runs while the old weapon is still in the slot, so it can
	/// compare ids. A null value empties the slot and saves an empty id.
	/// </summary>
	private void SetWeaponInSlot(int indexSlot, PlayerWeaponData val)
    {
		if(indexSlot < 0 || indexSlot >= _playerWeaponDatas.Length)
		{
				return;
		}
		
        if (_playerWeaponDatas[indexSlot] != null)
        {
            _playerWeaponDatas[indexSlot].SetEquiped(false);
        }

		CorrectCurrentWeapon(_playerWeaponDatas[indexSlot], val);
	
        _playerWeaponDatas[indexSlot] = val;
			
        if (_playerWeaponDatas[indexSlot] != null)
        {
            _playerWeaponDatas[indexSlot].SetEquiped(true);
        }

        StorageManagerCached.WriteCached(PlayerHelper.Config.WeaponSaveIds[indexSlot], val != null ? val.Id : string.Empty);
    }
	
	public PlayerWeaponData CurrentWeapon
	{
		get
		{
			return _currentWeapon;
		}
		set
		{
			_currentWeapon = value;	
		}
	}

	/// <summary>
	/// Swaps the current weapon only when it is the weapon leaving the slot, compared by Id;
	/// otherwise the current weapon is left alone.
	/// </summary>
	private void CorrectCurrentWeapon( PlayerWeaponData oldWeapon, PlayerWeaponData newWeapon )
	{
		if ( CurrentWeapon != null && oldWeapon != null &&  CurrentWeapon.Id == oldWeapon.Id)
		{
			CurrentWeapon = newWeapon;
		}
	}
    #endregion
	
	#region Check Equipped
	
	/// <summary>
	/// Appends only packs not yet in the list, keeping one entry per pack name.
	/// </summary>
	private void AddPacks(List<string> packs, IList<string> newPacks)
	{
		foreach(string newP in newPacks)
		{
			if(packs.Contains(newP))
				continue;
			packs.Add(newP);
		}
	}
	
	/// <summary>
	/// Gathers the asset bundle packs still missing for slot weapons and the four suit pieces. If
	/// any are missing, it opens a download popup with them and passes a callback that re-checks
	/// weapons and suit parts, replacing those still not ready. With nothing missing, no popup
	/// opens and nothing is replaced.
	/// </summary>
	public void CheckEquipped()
	{
		List<string> packs = new List<string>();
		
		for(int i=0; i<PlayerHelper.Config.WeaponTypes.Length; i++)
		{
			PlayerWeaponData weaponData = MainSingleton.PlayerData.GetWeaponDataFromSlot(i);
			
			if(weaponData == null)
				continue;
			
			// Weapons whose entity is loaded are skipped. For the others, every pack the entity
			// needs is added.
			if(AssetBundlePacksProvider.IsEntityLoaded(weaponData.Id))
				continue;
			
			AddPacks(packs, AssetBundlePacksProvider.GetAllPacksForEntity(weaponData.Id));
		}
		
		if(EquippedHelmet.ArePacksReady() == false)
			AddPacks(packs, EquippedHelmet.GetDependancies());
		
		if(EquippedHead.ArePacksReady() == false)
			AddPacks(packs, EquippedHead.GetDependancies());
		
		if(EquippedChest.ArePacksReady() == false)
			AddPacks(packs, EquippedChest.GetDependancies());
				
		if(EquippedLegs.ArePacksReady() == false)
			AddPacks(packs, EquippedLegs.GetDependancies());
		
		if(packs.Count > 0)
		{
			ContentOwnedDownloadPopup popup = ContentOwnedDownloadPopup.Open();    
			popup.Init(packs,null, () =>
			{
				CheckEquippedWeapons();
				CheckEquippedSuitParts();	
			}
			);
		}
	}
	
	/// <summary>
	/// Each weapon whose packs are not ready is unequipped. When the config lists a first-region
	/// weapon for that slot, it is replaced through SetWeaponInSlot, which also saves the new id.
	/// Without such an entry, the slot keeps the unequipped weapon.
	/// </summary>
	public void CheckEquippedWeapons()
	{
		
		for(int i=0; i<_playerWeaponDatas.Length; i++)
		{
			if((_playerWeaponDatas[i] != null) && (_playerWeaponDatas[i].ArePacksReady() == false))
			{
				_playerWeaponDatas[i].SetEquiped(false);
				if(i < PlayerHelper.Config.FirstRegionWeapons.Length && !string.IsNullOrEmpty(PlayerHelper.Config.FirstRegionWeapons[i]))
				{
					SetWeaponInSlot(i, Singleton<WeaponManager>.Instance.GetWeaponById(PlayerHelper.Config.FirstRegionWeapons[i]));
				}
			}
		}
	}
	
	/// <summary>
	/// When the part's packs are not ready, this returns the first shop suit item of the same piece
	/// type with an empty modelPath. If there is none, or the packs are ready, it returns the part
	/// itself.
	/// </summary>
	private SuitShopItem CheckEquippedSuitPart(SuitShopItem suitPart)
	{
		if(suitPart.ArePacksReady() == false)
		{
			List<SuitShopItem> suitParts = MainSingleton.ShopData.ShopConfig.GetItemsByType<SuitShopItem>();
			foreach(SuitShopItem item in suitParts)
			{
				if(item.pieceType != suitPart.pieceType)
					continue;

				if(string.IsNullOrEmpty(item.modelPath))
				{
					return item;	
				}
			}
			
			return suitPart;
		}
		else
		{
			return suitPart;	
		}
	}
	
	/// <summary>
	/// Reassigns through the property setters, so each assignment saves the id, may grant ownership
	/// and rebuilds the bonus map, even when the same part comes back.
	/// </summary>
	public void CheckEquippedSuitParts()
	{
		EquippedHelmet = CheckEquippedSuitPart(EquippedHelmet);
		EquippedHead = CheckEquippedSuitPart(EquippedHead);
		EquippedChest = CheckEquippedSuitPart(EquippedChest);
		EquippedLegs = CheckEquippedSuitPart(EquippedLegs);
	}
	#endregion
	
	#region subscriptionsIAP
	
	/// <summary>
	/// Purchased subscriptions with their purchase ticks. The list is loaded from storage and saved
	/// by CheckSubscriptionReward and ClearSubscriptions.
	/// </summary>
	List<SubscriptionProgressionInformation> _subscriptions = new List<SubscriptionProgressionInformation>();
	
	/// <summary>
	/// Records the purchase with the current tick. It then runs a reward check with the bank flag
	/// set and notifies currency listeners.
	/// </summary>
	public void AddSubscription(string iapIdToAdd)
	{
		_subscriptions.Add(new SubscriptionProgressionInformation{iapId = iapIdToAdd, purchaseTicks = SubscriptionsHelper.GetCurrentTicks()});
		
		// show present
		CheckSubscriptionReward(true);
		     
        if (_onCurrencyChanged != null)
		{
            _onCurrencyChanged();
		}
	}
	
	/// <summary>
	/// SubscriptionsHelper.GetReward computes the sum from the list, and the list is saved right
	/// after. When the sum is positive, a delivered popup is shown; the hard currency is credited
	/// inside the popup callback, so it is added only when that callback runs. The return value
	/// says whether a reward was due.
	/// </summary>
	public bool CheckSubscriptionReward(bool inBank)
	{
		int sum = Singleton<SubscriptionsHelper>.Instance.GetReward(_subscriptions);
		
		StorageManagerCached.WriteCached("Player.Subscriptions", _subscriptions);
		
		if(sum > 0)
		{
			MainSingleton.NUI.ShowCurrencyDeliveredPopup(sum, Utils.HardCurrencyName(),()=>{
				SubscriptionsHelper.ShowPopup(inBank, sum);
				AddHardCurrency(sum, HCSource.Subscription);
			});	
		}
	
		return sum > 0;
	}
	
    /// <summary>
    /// Returns false only for a subscription IAP item whose id is already in the list. Every other
    /// item returns true.
    /// </summary>
    public bool ShowSubscriptionItem(ShopConfigItem item)
    {
        return !(item is IAPShopItem &&
                    (item as IAPShopItem).rewardType == RewardType.SUBSCRIPTION &&
                    _subscriptions.Find(s => s.iapId == (item as IAPShopItem).id) != null);	
    }
	
	/// <summary>
	/// Empties and saves the list, so ShowSubscriptionItem returns true for every subscription item
	/// again.
	/// </summary>
	public void ClearSubscriptions()
	{
		_subscriptions.Clear();
		
		StorageManagerCached.WriteCached("Player.Subscriptions", _subscriptions);
	}

	#endregion
	
    #region Soft currency
    /// <summary>
    /// Balances are held as Encrypted&lt;int&gt; and converted to int for reads, comparisons and
    /// saving.
    /// </summary>
    private Encrypted<int> _softCurrency = new Encrypted<int>(0);
	public int SoftCurrency
    {
        get 
		{
			return _softCurrency;
        }
    }

    /// <summary>
    /// The shorter overloads pass empty source strings, and all but the explicit one flush.
    /// </summary>
    public void AddSoftCurrency(int count, SCSource scSource)
	{
	    AddSoftCurrency(count, scSource, string.Empty, string.Empty, true);	
	}

    public void AddSoftCurrency(int count, SCSource scSource, string source, string sourceType)
    {
        AddSoftCurrency(count, scSource, source, sourceType, true);
    }

    public void AddSoftCurrency(int count, SCSource scSource, bool flushSave)
    {
        AddSoftCurrency(count, scSource, string.Empty, string.Empty, flushSave);
    }

	/// <summary>
	/// Adds the amount, reports it to GameAnalytics, notifies listeners and writes the balance. It
	/// flushes only when flushSave is true. Negative counts are not rejected here.
	/// </summary>
	public void AddSoftCurrency(int count, SCSource scSource, string source, string sourceType, bool flushSave)
    {
        _softCurrency += count;

        GameAnalytics.ReceiveSC(count, source, sourceType);

        if (_onCurrencyChanged != null)
        {
            _onCurrencyChanged();
        }

        StorageManagerCached.WriteCached("Player.SoftCurrency", (int)_softCurrency);

        if (flushSave)
        {
            StorageManagerCached.Flush();
        }
    }

    /// <summary>
    /// Floors the balance at zero, so taking 50 from 30 leaves 0. Listeners are notified and the
    /// value written, but Flush is not called, unlike the add path.
    /// </summary>
    public void ReduceSoftCurrency(int count)
    {
        _softCurrency -= count;
        if ((int)_softCurrency < 0)
        {
            _softCurrency = 0;
        }
        
        if (_onCurrencyChanged != null)
        {
            _onCurrencyChanged();
        }

		StorageManagerCached.WriteCached("Player.SoftCurrency", (int)_softCurrency);

    }
    #endregion // Soft currency

    #region Hard currency
    private Encrypted<int> _hardCurrency = new Encrypted<int>(0);
	public int HardCurrency
    {
        get
        {
			return _hardCurrency;
        }
    }

	/// <summary>
	/// Gem balance, changed at runtime through AddGemsCurrency and ReduceGemsCurrency.
	/// </summary>
	private Encrypted<int> _gemsCurrency = new Encrypted<int>(0);
	public int GemsCurrency
    {
        get
        {
			return _gemsCurrency;
        }
    }
   
	
	// TrialPay promotion related

	private Encrypted<int> _trialPayPoints = new Encrypted<int>(0);
	/// <summary>
	/// The setter stores the value and writes it without an immediate flush.
	/// </summary>
	public int TrialPayPoints
    {

        get
        {
			return _trialPayPoints;
        }
        set
        {
            _trialPayPoints = value;
			StorageManagerCached.WriteCached("Player.TrialPayPoints", (int)_trialPayPoints);
        }
			
    }
	
	
    public void AddHardCurrency(int count, HCSource hcSource)
	{
		AddHardCurrency(count, hcSource, string.Empty, string.Empty, true);
	}
	
	
    public void AddHardCurrency(int count, HCSource hcSource, string source, string sourceType)
    {
        AddHardCurrency(count, hcSource, source, sourceType, true);
    }

    public void AddHardCurrency(int count, HCSource hcSource, bool flushSave)
    {
        AddHardCurrency(count, hcSource, string.Empty, string.Empty, flushSave);
    }


    /// <summary>
    /// Same sequence as the soft currency path: add, analytics, listeners, write, then an optional
    /// flush.
    /// </summary>
    public void AddHardCurrency(int count, HCSource hcSource, string source, string sourceType, bool flushSave)
    {
        _hardCurrency += count;

        GameAnalytics.ReceiveHC(count, source, sourceType);

        if (_onCurrencyChanged != null)
        {
            _onCurrencyChanged();
        }
       
        StorageManagerCached.WriteCached("Player.HardCurrency", (int)_hardCurrency);

        if (flushSave)
        {
            StorageManagerCached.Flush();
        }
    }

    /// <summary>
    /// When the request exceeds the balance, count is cut to what was available before
    /// HardCurrencySpended fires. With balance 30 and request 50, the balance becomes -20, count
    /// becomes 50 + (-20) = 30, and the balance is set to 0.
    /// </summary>
    public void ReduceHardCurrency(int count)
    {
        _hardCurrency -= count;
        if ((int)_hardCurrency < 0)
        {
            count += (int)_hardCurrency;

            _hardCurrency = 0;
        }

        if (_onCurrencyChanged != null)
        {
            _onCurrencyChanged();
        }

		StorageManagerCached.WriteCached("Player.HardCurrency", (int)_hardCurrency);
		
        HardCurrencySpended(count);
    }
    #endregion // Hard currency


    #region Gems currency
    /// <summary>
    /// Every gem addition flushes; no overload defers the save.
    /// </summary>
    public void AddGemsCurrency(int count, GCSource gcSource)
	{
		AddGemsCurrency(count, gcSource, string.Empty, string.Empty);
    }

    public void AddGemsCurrency(int count, GCSource gcSource, string source, string sourceType)
    {
        _gemsCurrency += count;

        GameAnalytics.ReceiveGC(count, source, sourceType);

        if (_onCurrencyChanged != null)
        {
            _onCurrencyChanged();
        }

        StorageManagerCached.WriteCached("Player.GemsCurrency", (int)_gemsCurrency);

        StorageManagerCached.Flush();
    }

    /// <summary>
    /// Floors gems at zero like the other reduce methods and writes without flushing.
    /// </summary>
    public void ReduceGemsCurrency(int count)
    {
        _gemsCurrency -= count;
        if ((int)_gemsCurrency < 0)
        {
            _gemsCurrency = 0;
        }
        
        if (_onCurrencyChanged != null)
        {
            _onCurrencyChanged();
        }

		StorageManagerCached.WriteCached("Player.GemsCurrency", (int)_gemsCurrency);
	}
    #endregion // GEMS currency
	

    #region Currency Common
    /// <summary>
    /// Returns the balance of the named currency plus money. A name that none of the three Utils
    /// checks recognizes returns -1.
    /// </summary>
    public int MoneyDelta(string currency, int money)
    {
        if (Utils.IsHardCurrency(currency))
        {
            return (int)_hardCurrency + money;
        }
        else if (Utils.IsSoftCurrency(currency))
        {
            return (int)_softCurrency + money;
        }
        else if (Utils.IsGemsCurrency(currency))
        {
            return (int)_gemsCurrency + money;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Checks the balance left after spending: hard 50 and price 30 leave 20, which is enough. An
    /// unknown currency yields -1, so it is never enough.
    /// </summary>
    public bool IsEnoughMoney(string currency, int money)
    {
        return MoneyDelta(currency, -money) >= 0;
    }
    #endregion
	
	
    #region Amounts
    #region Grenades
    private Encrypted<int> _grenadesCount = new Encrypted<int>(0);

    /// <summary>
    /// Negative assignments are stored as zero. GRENADE listeners then run, and the value is
    /// written without a flush.
    /// </summary>
    public int GrenadesAmount
    {
        get { return _grenadesCount; }
        set
        {
            _grenadesCount = value;
            if ((int)_grenadesCount < 0)
                _grenadesCount = 0;

            if (_amountChangedDelegates[(int)AmountType.GRENADE] != null)
                _amountChangedDelegates[(int)AmountType.GRENADE]();

            StorageManagerCached.WriteCached("Player.GrenadesAmount", (int)_grenadesCount);
        }
    }
    #endregion
	
	#region Region
	private Encrypted<int> _currentRegion = new Encrypted<int>(0);
	
	/// <summary>
	/// The setter clamps into the valid region range: with 5 regions, 7 becomes 4 and -1 becomes 0.
	/// </summary>
	public int CurrentRegion
    {
        get { return _currentRegion; }
        set
        {
            _currentRegion = Mathf.Clamp(value, 0, RegionsHelper.GetRegionsCount()-1);
            StorageManagerCached.WriteCached("Player.CurrentRegion", (int)_currentRegion); 
        }
	}
	#endregion

    #region MedKits
    private Encrypted<int> _medkitsCount = new Encrypted<int>(0);

    /// <summary>
    /// Same floor-at-zero rule as grenades, but here the value is written before MEDKIT listeners
    /// run.
    /// </summary>
    public int MedkitsAmount
    {
        get { return _medkitsCount; }
        set
        {
            _medkitsCount = value;
            if ((int)_medkitsCount < 0)
                _medkitsCount = 0;
            
            StorageManagerCached.WriteCached("Player.MedkitsAmount", (int)_medkitsCount);

            if (_amountChangedDelegates[(int)AmountType.MEDKIT] != null)
            {
                _amountChangedDelegates[(int)AmountType.MEDKIT]();
            }
        }
	}
	#endregion
    #region ExtraDamage
    /// <summary>
    /// Maps each boost kind to a count. The comparer decides which PowerupExtraDamage objects count
    /// as the same key, so equal boosts share one counter.
    /// </summary>
    private XmlDictionary<PowerupExtraDamage, int> _damageBoost = new XmlDictionary<PowerupExtraDamage, int>(new PowerupExtraDamage.ExtraDamageEquialityCompared());

    /// <summary>
    /// Adds count to the boost's counter, creating it if missing; a negative count consumes. It
    /// then saves the whole table and notifies DAMAGE_BOOST listeners. Counters are not floored at
    /// zero here.
    /// </summary>
    public void ChangeDamageBoostCount(PowerupExtraDamage extraDamage, int count)
    {
        if (_damageBoost.ContainsKey(extraDamage))
        {
            _damageBoost[extraDamage] += count;
        }
        else
        {
            _damageBoost.Add(extraDamage, count);
        }
        StorageManagerCached.WriteCached("Player.DamageBoost", _damageBoost);
        if (_amountChangedDelegates[(int)AmountType.DAMAGE_BOOST] != null)
        {
            _amountChangedDelegates[(int)AmountType.DAMAGE_BOOST]();
        }
    }

    /// <summary>
    /// Clears the table in memory only; this method writes nothing to storage.
    /// </summary>
    public void ResetDamageBoost()
    {
        if (_damageBoost == null)
        {
            return;
        }
        _damageBoost.Clear();
    }

    /// <summary>
    /// Total of all counters across boost kinds, or 0 when the table is null.
    /// </summary>
    public int DamageBoostAmount
    {
        get
        {
            if (_damageBoost == null)
            {
                return 0;
            }
            else
            {
                Dictionary<PowerupExtraDamage, int>.ValueCollection values = _damageBoost.Values;
                int count = 0;
                foreach (int value in values)
                {
                    count += value;
                }
                return count;
            }
        }
    }

    /// <summary>
    /// Takes the first boost with a positive count in the table's enumeration order, decrements it
    /// by one and returns it. Returns null when none is left.
    /// </summary>
    public PowerupExtraDamage GetNextDamageBoost()
    {
        if (_damageBoost == null)
        {
            return null;
        }

        PowerupExtraDamage boost = null;
        foreach (KeyValuePair<PowerupExtraDamage, int> extraDamage in _damageBoost)
        {
            if (extraDamage.Key != null && extraDamage.Value > 0)
            {
                boost = extraDamage.Key;
                ChangeDamageBoostCount(boost, -1);
                // The counter changes while the foreach is still active, so the loop must stop at
                // once instead of moving to the next entry.
                break;
            }
        }
        return boost;
    }
	#endregion
	
    #region AirStrikeDamage
    /// <summary>
    /// Maps each air strike kind to a count. Init seeds it with the configured default strike;
    /// LoadSave replaces it with the saved table only when that table has entries.
    /// </summary>
    private XmlDictionary<PowerupAirStrike, int> _airStrikes = new XmlDictionary<PowerupAirStrike, int>(new PowerupAirStrike.AirStrikeEquialityCompared());
    public void ChangeAirStrikeCount(PowerupAirStrike airStrike, int count)
    {
        if (_airStrikes.ContainsKey(airStrike))
        {
            _airStrikes[airStrike] += count;
        }
        else
        {
            _airStrikes.Add(airStrike, count);
        }
        StorageManagerCached.WriteCached("Player.AirStrike", _airStrikes);
        if (_amountChangedDelegates[(int)AmountType.AIR_STRIKE] != null)
        {
            _amountChangedDelegates[(int)AmountType.AIR_STRIKE]();
        }
    }

    public void ResetAirStrike()
    {
        if (_airStrikes != null)
        {
            _airStrikes.Clear();
        }
    }

    public int AirStrikeAmount
    {
        get
        {
            if (_airStrikes == null)
            {
                return 0;
            }
            else
            {
                Dictionary<PowerupAirStrike, int>.ValueCollection values =_airStrikes.Values;
                int count = 0;
                foreach (int value in values)
                {
                    count += value;
                }
                return count;
            }
        }
    }
	
	/// <summary>
	/// The tutorial strike is identified by the tutorial damage value and AirStrikeSeconds. It is
	/// returned only while its count is positive.
	/// </summary>
	private PowerupAirStrike GetTutorialAirStrike()
	{
		return GetAirStrike( PlayerHelper.Config.AirStrikeDamageForTutorial, PlayerHelper.Config.AirStrikeSeconds );
	}
	
	/// <summary>
	/// Grants one tutorial strike only when none with a positive count exists, so repeated calls
	/// leave at most one.
	/// </summary>
	public void AddTutorialAirStrike()
	{
		if(GetTutorialAirStrike () == null)
			ChangeAirStrikeCount(new PowerupAirStrike(PlayerHelper.Config.AirStrikeDamageForTutorial, PlayerHelper.Config.AirStrikeSeconds), 1);
	}
	
	/// <summary>
	/// Removes one tutorial strike if present. LoadSave calls this after loading, which takes one
	/// tutorial strike out of the saved table.
	/// </summary>
	public void RemoveTutorialAirStrike()
	{
		if(GetTutorialAirStrike () != null)
			ChangeAirStrikeCount(GetTutorialAirStrike(), -1);
	}
	
	/// <summary>
	/// Finds the first strike with a positive count whose damage and action time exactly equal the
	/// arguments, using float equality.
	/// </summary>
	private PowerupAirStrike GetAirStrike(float damage, float actionTime)
	{
		PowerupAirStrike nextStrike = null;
		
        foreach (KeyValuePair<PowerupAirStrike, int> airStrike in _airStrikes)
        {
            if (airStrike.Key != null && airStrike.Value > 0 && airStrike.Key.StrikeDamage == damage && airStrike.Key.ActionTime == actionTime)
            {
                nextStrike = airStrike.Key;
                break;
            }
        }

        return nextStrike;
	}
	
    /// <summary>
    /// Returns null when there is no table. Any strike returned has its count decremented by one.
    /// With no tutorial strike left, the first positive entry is used, and the loop breaks right
    /// after the change for the same enumeration reason as with boosts.
    /// </summary>
    public PowerupAirStrike GetNextAirStrike()
    {
        if (_airStrikes == null)
        {
            return null;
        }

        // tutorial airstrike is used first
        PowerupAirStrike nextStrike = null;

        if (GetTutorialAirStrike() != null)
        {
			nextStrike = GetTutorialAirStrike();
            ChangeAirStrikeCount(nextStrike, -1);
            return nextStrike;
        }
        foreach (KeyValuePair<PowerupAirStrike, int> airStrike in _airStrikes)
        {
            if (airStrike.Key != null && airStrike.Value > 0)
            {
                nextStrike = airStrike.Key;
                ChangeAirStrikeCount(nextStrike, -1);
                break;
            }
        }

        return nextStrike;
    }
	#endregion


    #region EnergyDrinks
    /// <summary>
    /// Maps each energy drink kind to a count, with a comparer that merges equal drinks. LoadSave
    /// falls back to an empty table with the same comparer.
    /// </summary>
    private XmlDictionary<PowerupEnergyDrink, int> _energyDrinks = new XmlDictionary<PowerupEnergyDrink, int>(new PowerupEnergyDrink.EnergyDrinkEquialityCompared());

    public void ResetEnergyDrink()
    {
        if (_energyDrinks != null)
        {
            _energyDrinks.Clear();
        }
    }

    public int EnergyDrinkAmount
    {
        get
        {
            if (_energyDrinks == null)
            {
                return 0;
            }
            else
            {
                Dictionary<PowerupEnergyDrink, int>.ValueCollection values = _energyDrinks.Values;
                int count = 0;
                foreach (int value in values)
                {
                    count += value;
                }
                return count;
            }
        }
    }

    /// <summary>
    /// Same counter rule as ChangeDamageBoostCount: add or create, save the table, then notify
    /// ENERGY_DRINK listeners.
    /// </summary>
    public void ChangeEnergyDrinkCount(PowerupEnergyDrink energyDrink, int count)
    {
        if (_energyDrinks.ContainsKey(energyDrink))
        {
            _energyDrinks[energyDrink] += count;
        }
        else
        {
            _energyDrinks.Add(energyDrink, count);
        }
        StorageManagerCached.WriteCached("Player.EnergyDrink", _energyDrinks);
        if (_amountChangedDelegates[(int)AmountType.ENERGY_DRINK] != null)
        {
            _amountChangedDelegates[(int)AmountType.ENERGY_DRINK]();
        }
    }

    /// <summary>
    /// Takes one drink from the first positive counter and returns it, or returns null. The loop
    /// breaks right after the change because the table is being enumerated.
    /// </summary>
    public PowerupEnergyDrink GetNextEnergyDrink()
    {
        PowerupEnergyDrink nextStrike = null;
        if (_energyDrinks != null)
        {
            foreach (KeyValuePair<PowerupEnergyDrink, int> airStrike in _energyDrinks)
            {
                if (airStrike.Key != null && airStrike.Value > 0)
                {
                    nextStrike = airStrike.Key;
                    ChangeEnergyDrinkCount(nextStrike, -1);
                    break;
                }
            }
        }

        return nextStrike;
    }
    #endregion

    #region Revives
    private Encrypted<int> _revivesAmount = new Encrypted<int>(0);
    /// <summary>
    /// Revives and campaign unlocks share the same order: clamp to zero, write, then notify.
    /// </summary>
    public int RevivesAmount
    {
        get { return _revivesAmount; }
        set
        {
            _revivesAmount = value;
            if ((int)_revivesAmount < 0)
                _revivesAmount = 0;

            StorageManagerCached.WriteCached("Player.RevivesAmount", (int)_revivesAmount);
            if (_amountChangedDelegates[(int)AmountType.REVIVE] != null)
            {
                _amountChangedDelegates[(int)AmountType.REVIVE]();
            }
        }
    }
    #endregion

    #region Unlock campaign
    private Encrypted<int> _campaignsUnlock = new Encrypted<int>(0);
    public int CampaignsUnlockAmount
    {
        get { return _campaignsUnlock; }
        set
        {
            _campaignsUnlock = value;
            if ((int)_campaignsUnlock < 0)
                _campaignsUnlock = 0;

            StorageManagerCached.WriteCached("Player.UnlockCampaignForMoneyAmount", (int)_campaignsUnlock);
            if (_amountChangedDelegates[(int)AmountType.CAMPAIGN_UNLOCK] != null)
            {
                _amountChangedDelegates[(int)AmountType.CAMPAIGN_UNLOCK]();
            }
        }
    }
    #endregion
    
	#endregion Amounts

    #region HP
    /// <summary>
    /// Configured health plus the HEALTH_MAX suit bonus: config 100 and a bonus of 25 give 125.
    /// </summary>
    public float MaxHealth
    {
        get
        {
            int bonus = GetSuitBonus(SuitAttributeType.HEALTH_MAX);
            return PlayerHelper.Config.MaxHealth + bonus;
        }
    }
    #endregion

    #region DR
    /// <summary>
    /// Uses the weapon-specific reduction bonus when worn items give one. If that bonus is 0, or
    /// the weapon type has no specific attribute, the generic DAMAGE_REDUCTION bonus is used
    /// instead. The two are not added together: rifle bonus 4 and generic 6 give config + 4.
    /// </summary>
    public float GetDamageReduction(WeaponType weaponType)
    {
        int bonus = 0;
        switch (weaponType)
        {
            case WeaponType.AIHUMAN_RIFLE:
                bonus = GetSuitBonus(SuitAttributeType.DAMAGE_REDUCTION_RIFLE);
                break;
            case WeaponType.AIHUMAN_MACHINE_GUN:
            case WeaponType.MACHINE_GUN:
                bonus = GetSuitBonus(SuitAttributeType.DAMAGE_REDUCTION_MG);
                break;
            case WeaponType.TANK:
                bonus = GetSuitBonus(SuitAttributeType.DAMAGE_REDUCTION_TANK);
                break;
            case WeaponType.GRENADE:
                bonus = GetSuitBonus(SuitAttributeType.DAMAGE_REDUCTION_GRENADE);
                break;
        }
        if (bonus == 0)
        {
            bonus = GetSuitBonus(SuitAttributeType.DAMAGE_REDUCTION);
        }

        return PlayerHelper.Config.DamageReduction + bonus;
    }
    #endregion

    #region UnlockBureau
    private bool _isBureauUnlocked = false;
    public bool IsBureauUnlocked
    {
        get { return _isBureauUnlocked; }
    }

    /// <summary>
    /// Unlocking is one-way here and is flushed at once.
    /// </summary>
    public void UnlockBureau()
    {
        _isBureauUnlocked = true;
        StorageManagerCached.WriteCached("Player.UnlockBureau", _isBureauUnlocked);
        StorageManagerCached.Flush();
    }
    #endregion

    #region Shop shop group
    /// <summary>
    /// Lazily filled cache holding the shop group for each weapon slot.
    /// </summary>
    private ShopConfigGroup[] _shopGroups = new ShopConfigGroup[PlayerHelper.Config.WeaponTypes.Length];

	/// <summary>
	/// On the first request for a slot, looks up the group by that slot's weapon id, or an empty id
	/// for an empty slot. Later calls return that same entry. The index is used without a range
	/// check.
	/// </summary>
	public ShopConfigGroup GetShopShopGroup(int idx)
    {
		if (_shopGroups[idx] != null) 
		{
			return _shopGroups[idx];
		}

		_shopGroups[idx] = Singleton<WeaponManager>.Instance.GetShopGroupByWeaponId( _playerWeaponDatas[idx] != null ? _playerWeaponDatas[idx].Id : string.Empty );
		
		return _shopGroups[idx];
    }
	#endregion
	
	#region Energy
	
	/// <summary>Gets or sets the energy from main source.</summary>
	public int EnergyBase
	{
		get
		{
			return _energy;
		}
		// Clamps to 0..EnergyMax and writes only when the stored value changes. No listener is
		// notified here; callers go through EnergyChanged.
		private set // you cannot apply 'delta' values. Always set the energy as you intended to
		{
			int tmp = Mathf.Clamp(value, 0, PlayerHelper.EnergyMax); // security
			if(tmp != _energy)
			{
				_energy = tmp;
				StorageManagerCached.WriteCached("Player.Energy", (int)_energy);
			}
		}
	}
	
	/// <summary>Gets or sets the extra energy above the main source.</summary>
	public int EnergyExtra
	{
		get
		{
			return _extraEnergy;
		}
		// Mathf.Clamp with the value as its own maximum only raises negatives to 0, so extra
		// energy has no upper limit.
		private set // you cannot apply 'delta' values. Always set the energy as you intended to
		{
			int tmp = Mathf.Clamp(value, 0, value); // security
			if(_extraEnergy != tmp)
			{
				_extraEnergy = tmp;
				StorageManagerCached.WriteCached("Player.ExtraEnergy", (int)_extraEnergy);
			}
		}
	}
	
	/// <summary>
	/// Total spendable energy. EnergyChanged compares it before and after an operation.
	/// </summary>
	public int EnergySum{get{return _extraEnergy + _energy;}}
	
	private Encrypted<int> _energy = new Encrypted<int>(0);
	private Encrypted<int> _extraEnergy = new Encrypted<int>(0);

	/// <summary>
	/// Notifies ENERGY listeners and flushes only when the sum moved, so an operation that changes
	/// nothing causes no save.
	/// </summary>
	private void EnergyChanged(int previousEnergySum)
	{
		if(previousEnergySum != EnergySum)
		{
			if (_amountChangedDelegates[(int)AmountType.ENERGY] != null)
            	_amountChangedDelegates[(int)AmountType.ENERGY]();
			StorageManagerCached.Flush();
		}
	}
	
	/// <summary>
	/// With withExtra set, the part that overflows the maximum goes to extra energy. With EnergyMax
	/// 100, base 80 and 50 added, lost is 30, base clamps to 100 and extra grows by 30. Without the
	/// flag, the overflow is cut off by the clamp.
	/// </summary>
	public void AddEnergy(int energy, bool withExtra)
	{
		int previousEnergySum = EnergySum;
		if(withExtra)
		{
			int lost = EnergyBase + energy - PlayerHelper.EnergyMax;
			EnergyBase += energy;
			if(0 < lost)
			{
				EnergyExtra += lost;
			}
		}
		else
		{
			EnergyBase +=  energy;
		}
		EnergyChanged(previousEnergySum);
	} 
	
	/// <summary>
	/// Spends extra energy first and takes the rest from base: extra 10 and delta 25 give base -=
	/// 15 and extra 0. If base is also too small, its clamp stops at 0, and the shortfall is not
	/// reported.
	/// </summary>
	public void SpendEnergy(int delta)
	{
		int previousEnergySum = EnergySum;
		
		if(EnergyExtra - delta < 0)
		{
			EnergyBase += (EnergyExtra - delta);
			EnergyExtra = 0;
		}
		else
		{
			EnergyExtra -= delta;
		}
		EnergyChanged(previousEnergySum);
	}

	#endregion // energy
	
	#region LastIAPTransaction
	
	string _lastIAPTransactionID = string.Empty;
	/// <summary>
	/// The setter saves and flushes immediately.
	/// </summary>
	public string LastIAPTransactionID
	{
		get{
			return _lastIAPTransactionID;
		}
		set{
			_lastIAPTransactionID = value;
			StorageManagerCached.WriteCached("Player.LastIAPTransactionID", _lastIAPTransactionID);
			StorageManagerCached.Flush();
		}
	}
	#endregion
	
	#region RateMe
	/// <summary>
	/// Missions from the configured list that have already been passed for the rate prompt. The
	/// list is cleared once the whole configured list is used.
	/// </summary>
	private List<string> _rateMeMissions = new List<string>();
	
	/// <summary>
	/// Adding a mission already in the list does nothing. When no configured mission remains, the
	/// prompt is marked done, which also clears the list; otherwise the change is flushed. With
	/// config [A, B], spending A leaves B next, and spending B marks the prompt done.
	/// </summary>
	public void SpendRateMeMission(string missionName)
	{
		if(!_rateMeMissions.Contains(missionName))
		{
			_rateMeMissions.Add(missionName);
			StorageManagerCached.WriteCached("Player.RateMeMissions", _rateMeMissions);
			
			if(string.IsNullOrEmpty(GetNextRateMeMissionName()))
				SpendAllRateMeMissions();
			else
				StorageManagerCached.Flush();
		}
	}
	
	private bool _rateMeDone = false;
	public void SpendAllRateMeMissions()
	{
		_rateMeMissions.Clear ();
		_rateMeDone = true;
		StorageManagerCached.WriteCached("Player.RateMeDone", _rateMeDone);
		StorageManagerCached.WriteCached("Player.RateMeMissions", _rateMeMissions);
		StorageManagerCached.Flush();
	}
	
	/// <summary>
	/// Returns the first configured mission not yet spent. Returns null when the prompt is done or
	/// every mission is spent.
	/// </summary>
	public string GetNextRateMeMissionName()
	{
		string nextRateMeMissionName = null;
		if(!_rateMeDone)
		{
			foreach(string missionName in PlayerHelper.Config.ShowRateMeDlgAfterCompletingMissions)
			{
				if(!_rateMeMissions.Contains(missionName))
				{
					nextRateMeMissionName = missionName;
					break;
				}
			}
		}
		
		return nextRateMeMissionName;
	}
	#endregion
	
	#region RewardCache
	/// <summary>
	/// Reads a fresh copy from storage on every access, or an empty table when none is saved.
	/// Changes to the returned table take effect only once it is written back.
	/// </summary>
	public XmlDictionary<string, int> RewardCache
	{
		get{
			XmlDictionary<string, int> rewardCache = new XmlDictionary<string, int>();
			rewardCache = StorageHelper.ReadXml<XmlDictionary<string, int>>("Player.RewardCache", rewardCache);
			return rewardCache;
		}
	}

	public void ClearRewardCache()
	{
		XmlDictionary<string, int> rewardCache = new XmlDictionary<string, int>();
		StorageManagerCached.WriteCached("Player.RewardCache", rewardCache);
		StorageManagerCached.Flush();
	}
	
	/// <summary>
	/// Reads the table, adds count to the item's entry or creates it, then writes and flushes the
	/// whole table.
	/// </summary>
	public void AddItemToRewardCache(string itemId, int count)
	{
		XmlDictionary<string, int> rewardCache = RewardCache;
		if(rewardCache.ContainsKey(itemId))
		{
			rewardCache[itemId] += count;
		}
		else
		{
			rewardCache.Add(itemId, count);
		}
		StorageManagerCached.WriteCached("Player.RewardCache", rewardCache);
		StorageManagerCached.Flush();
	}
	#endregion
	
	#region Rewards
	/// <summary>
	/// Currency rewards show the amount plus the localized currency name. When the bonus-adjusted
	/// amount exceeds the base, the extra is shown separately: base 100 and amount 120 give
	/// "100(+20) " followed by the gold string. Other ids are tried as a mystery box, then as a
	/// consumable; anything else yields an empty string.
	/// </summary>
	private string GetRewardNameByRewardId(string rewardId, int baseRewardAmount, int rewardAmount)
	{
        if (Utils.IsHardCurrency(rewardId))
        {
			if(rewardAmount > baseRewardAmount)
            	return baseRewardAmount.ToString() + "(+" + (rewardAmount - baseRewardAmount).ToString() + ") " + Strings.GetString("GOLD");
			else
				return rewardAmount.ToString() + " " + Strings.GetString("GOLD");
        }
        else if (Utils.IsSoftCurrency(rewardId))
        {
			if(rewardAmount > baseRewardAmount)
            	return baseRewardAmount.ToString() + "(+" + (rewardAmount - baseRewardAmount).ToString() + ") " + Strings.GetString("WARCASH");
			else
				return rewardAmount.ToString() + " " + Strings.GetString("WARCASH");
        }
        else if (Utils.IsGemsCurrency(rewardId))
        {
			if(rewardAmount > baseRewardAmount)
            	return baseRewardAmount.ToString() + "(+" + (rewardAmount - baseRewardAmount).ToString() + ") " + Strings.GetString("GEMS");
			else
				return rewardAmount.ToString() + " " + Strings.GetString("GEMS");
        }
		else
		{
            MysteryBoxShopItem mbItem = MainSingleton.ShopData.FindMysteryBoxItemByGameId(rewardId);

			if(mbItem != null)
			{
				// Mystery boxes show their name, with the reward count in parentheses only when
				// more than one is given.
				return (rewardAmount > 1) ? (mbItem.name + " (" + rewardAmount.ToString() + ")") : (mbItem.name);
			}

            ConsumableShopItem ccItem = MainSingleton.ShopData.FindConsumableItemByGameId(rewardId);

            if (ccItem != null)
            {
                // Consumables also show their pack count. One reward of a 5-pack gives "name x5";
                // three rewards give "name 5 (3)".
                return (rewardAmount > 1) ? (ccItem.name + " " + ccItem.count.ToString() + " (" + rewardAmount.ToString() + ")") : (ccItem.name + " x" + ccItem.count.ToString());
            }
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Chooses the icon source in this order: currency, consumable, weapon, suit item. An id that
	/// matches none of them leaves the image untouched.
	/// </summary>
	private void SetRewardIconByRewardId(string rewardId, ShopItemImage shopItemImage)
	{
        if (Utils.IsHardCurrency(rewardId))
        {
			shopItemImage.Init(RewardType.HC);
        }
        else if (Utils.IsSoftCurrency(rewardId))
        {
			shopItemImage.Init(RewardType.SC);
        }
        else if (Utils.IsGemsCurrency(rewardId))
        {
			shopItemImage.Init(RewardType.GC);
        }
		else
		{
            ConsumableShopItem ccItem =  MainSingleton.ShopData.FindConsumableItemByGameId(rewardId);
			if(ccItem != null)
			{
				shopItemImage.Init(ccItem);
			}
			else
			{
				WeaponShopItem wpItem = MainSingleton.ShopData.FindWeaponItemByGameId(rewardId);
				if(wpItem != null)
				{
					// Weapon icons get a fixed size and a -60 degree roll before Init.
					shopItemImage.SetImageSize(504f, 696f);
					shopItemImage.itemImage.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,-60f));
					shopItemImage.Init(wpItem);
				}
				else
				{
					SuitShopItem ssItem = MainSingleton.ShopData.ShopConfig.FindItemById(rewardId) as SuitShopItem;
					if (ssItem != null)
	                {
						shopItemImage.Init(ssItem, 2f, false, false, false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the name of the camera that renders the reward model, or the consumable's own
	/// shopModel. Mystery boxes and unknown ids give an empty string.
	/// </summary>
	private string GetRewardModelCameraByRewardId(string rewardId)
	{
        if (Utils.IsHardCurrency(rewardId))
        {
			return "GoldShopModelCamera1";
        }
        else if (Utils.IsSoftCurrency(rewardId))
        {
			return "SoftShopModelCamera1";
        }
        else if (Utils.IsGemsCurrency(rewardId))
        {
			return "GemsShopModelCamera1";
        }
        else if (Utils.IsEnergy(rewardId))
        {
			return "EnergyShopModelCamera1";
        }
		else
		{
            MysteryBoxShopItem mbItem = MainSingleton.ShopData.FindMysteryBoxItemByGameId(rewardId);
			if(mbItem != null)
			{
				return string.Empty;
			}
			else
			{
                ConsumableShopItem ccItem =  MainSingleton.ShopData.FindConsumableItemByGameId(rewardId);
				if(ccItem != null)
				{
					return ccItem.shopModel;
				}
			}
		}
		
		return string.Empty;
	}
	
	private bool RewardIsMysteryBox(string rewardId)
	{
		MysteryBoxShopItem mbItem = MainSingleton.ShopData.FindMysteryBoxItemByGameId (rewardId);
		return mbItem != null;
	}
	#endregion

	#region CVAMission
	/// <summary>
	/// Names of missions whose ad reward has been used.
	/// </summary>
	private List<string> _cvaMissions = new List<string>();
	public bool IsCVAMissionSpent(string missionName)
	{
		return _cvaMissions.Contains(missionName);
	}
	
	/// <summary>
	/// Records the mission once and flushes; repeated calls do nothing.
	/// </summary>
	public void SpendCVAMission(string missionName)
	{
		if (!_cvaMissions.Contains(missionName))
		{
			_cvaMissions.Add(missionName);		
			StorageManagerCached.WriteCached("Player.CVAMissions", _cvaMissions);
			StorageManagerCached.Flush();
		}
	}
	
	/// <summary>
	/// When a daily limit is set and the click counter has reached it, only the stored end of the
	/// 24-hour window decides. The mission is locked until that time, and unlocked when no window
	/// is stored; the delay lock below is not checked in that case.
	/// </summary>
	public bool IsCVAMissionLocked()
	{
		if (PlayerHelper.Config.CVALimit > 0)
		{
			int clickCounter = StorageHelper.ReadInt("Player.CVAMC", 0);
			if (clickCounter >= PlayerHelper.Config.CVALimit)
			{
				long dayTicks = StorageHelper.ReadLong("Player.CVAMDT", 0L);
				if (dayTicks > 0L)
				{
					DateTime nowDate = ServerTimeHelper.GetCurrentLocalTime();
					long nowTicks = nowDate.Ticks;
					
					return nowTicks <= dayTicks;
				}
				else
				{
					return false;
				}
			}
		}
		
		// Reached when there is no daily limit or the counter is below it. The mission is then
		// locked until the delay-based unlock tick, if one is stored.
		long unlockTicks = StorageHelper.ReadLong("Player.CVAMUT", 0L);
		
		if (unlockTicks > 0L)
		{
			DateTime nowDate = ServerTimeHelper.GetCurrentLocalTime();
			long nowTicks = nowDate.Ticks;
		
			return nowTicks <= unlockTicks;
		}
		else
		{
			return false;
		}
	}
	
	public bool IsCVAMissionRewardAvailable()
	{
		return !string.IsNullOrEmpty(GetCVAMissionRewardId());
	}
	
	/// <summary>
	/// Stores an ad reward for a mission and updates two locks. The delay lock gets an unlock time
	/// CVADelay seconds from now for a non-empty reward, and is cleared when no delay is
	/// configured. The daily lock counts non-empty rewards and stores a 24-hour window once the
	/// count reaches CVALimit. With limit 3, counts 1 and 2 store no window and 3 stores one. Id,
	/// amount and ad zone are then stored and flushed.
	/// </summary>
	public void SetCVAMissionReward(string rewardId, int amount, string adZone)
	{
		bool notEmpty = !string.IsNullOrEmpty(rewardId);
		
		if (PlayerHelper.Config.CVADelay > 0)
		{
			if (notEmpty)
			{
				DateTime date = ServerTimeHelper.GetCurrentLocalTime(); 
				date = date.AddSeconds(PlayerHelper.Config.CVADelay);
				StorageManagerCached.WriteCached("Player.CVAMUT", date.Ticks);
			}
		}
		else
		{
			StorageManagerCached.WriteCached("Player.CVAMUT", 0L);
		}
		
		if (PlayerHelper.Config.CVALimit > 0)
		{
			if (notEmpty)
			{
				long dayTicks = StorageHelper.ReadLong("Player.CVAMDT", 0L);
				
				// A stored window means the limit was reached earlier, so the counter and window
				// are reset before this reward is counted.
				if (dayTicks != 0L)
				{
					StorageManagerCached.WriteCached("Player.CVAMC", 0);
		            StorageManagerCached.WriteCached("Player.CVAMDT", 0L);
				}
				
				// clicked counter:
				int clickCounter = StorageHelper.ReadInt("Player.CVAMC", 0) + 1;
				// An empty rewardId skips this block, so clearing the reward leaves the daily
				// counters as they were.
				StorageManagerCached.WriteCached("Player.CVAMC", clickCounter);
				if (clickCounter >= PlayerHelper.Config.CVALimit)
				{
					DateTime date = ServerTimeHelper.GetCurrentLocalTime(); 
					date = date.AddHours(24);
					
					StorageManagerCached.WriteCached("Player.CVAMDT", date.Ticks);
				}
				else
				{
					StorageManagerCached.WriteCached("Player.CVAMDT", 0L);
				}
			}
		}
		else
		{
			StorageManagerCached.WriteCached("Player.CVAMC", 0);
			StorageManagerCached.WriteCached("Player.CVAMDT", 0L);
		}

        Debug.Log("Player.CVAMC = " + StorageHelper.ReadInt("Player.CVAMC", 0));
        Debug.Log("Player.CVAMDT = " + StorageHelper.ReadLong("Player.CVAMDT", 0L));
		
		// These values are read back by the GetCVAMission* methods; an empty id makes the reward
		// unavailable.
		StorageManagerCached.WriteCached("Player.CVAMID", rewardId);
		StorageManagerCached.WriteCached("Player.CVAMA", amount);
		StorageManagerCached.WriteCached("Player.CVAMZ", adZone);
		
		StorageManagerCached.Flush();
	}
	
	public string GetCVAMissionRewardId()
	{
		return StorageHelper.ReadString("Player.CVAMID", string.Empty);
	}
	
	public int GetCVAMissionBaseRewardAmount()
	{
		return StorageHelper.ReadInt("Player.CVAMA", 0);
	}
	
	/// <summary>
	/// Base amount plus the suit bonus for the reward's currency: base 100 with HC_BONUS 20 gives
	/// 120 for hard currency. Rewards that are not currency get no bonus.
	/// </summary>
	public int GetCVAMissionRewardAmount()
    {
	    int rewardAmount = GetCVAMissionBaseRewardAmount();
        int suitBonus = 0;

        if (Utils.IsHardCurrency(GetCVAMissionRewardId()))
        {
            suitBonus = GetSuitBonus(SuitAttributeType.HC_BONUS);
        }
        else if (Utils.IsSoftCurrency(GetCVAMissionRewardId()))
        {
            suitBonus = GetSuitBonus(SuitAttributeType.SC_BONUS);
        }
        else if (Utils.IsGemsCurrency(GetCVAMissionRewardId()))
        {
            suitBonus  = GetSuitBonus(SuitAttributeType.GC_BONUS);
        }

        rewardAmount += suitBonus;

	    return rewardAmount;
	}
	
	public string GetCVAMissionAdZone()
	{
		return StorageHelper.ReadString("Player.CVAMZ", string.Empty);
	}
	
	/// <summary>
	/// Empty when no reward is stored. Otherwise the name shows the base amount and the suit bonus
	/// separately.
	/// </summary>
	public string GetCVAMissionRewardName()
	{
		if (!IsCVAMissionRewardAvailable())
			return string.Empty;
		return GetRewardNameByRewardId(GetCVAMissionRewardId(), GetCVAMissionBaseRewardAmount (), GetCVAMissionRewardAmount());
	}
	
	public string GetCVAMissionRewardModelCamera()
	{
		if(!MainSingleton.PlayerData.IsCVAMissionRewardAvailable())
			return string.Empty;

		return GetRewardModelCameraByRewardId(GetCVAMissionRewardId());
	}
	
	public void SetCVAMissionRewardIcon(ShopItemImage shopItemImage)
	{
		if(!MainSingleton.PlayerData.IsCVAMissionRewardAvailable())
			return;

		SetRewardIconByRewardId(GetCVAMissionRewardId(), shopItemImage);
	}
	
	public bool CVAMissionRewardIsMysteryBox()
	{
		if(!MainSingleton.PlayerData.IsCVAMissionRewardAvailable())
			return false;
		
		return RewardIsMysteryBox (GetCVAMissionRewardId());
	}
	#endregion
	
	#region CVA
	/// <summary>
	/// _cvaIndex matches CVAData.index, not a position in the config list. _cvaUnlockTime is the
	/// tick at which the current entry unlocks, or 0 when it is unlocked.
	/// </summary>
	private int _cvaIndex = 0;
	private long _cvaUnlockTime = 0;
	
	/// <summary>
	/// Switches only to an entry that exists and has no delay, clearing the unlock time and
	/// flushing. Other indexes are ignored.
	/// </summary>
	public void SetCurrentCVA(int cvaIndex)
	{
		int idx = CVAHelper.Config.items.FindIndex(delegate(CVAData item) {
			return item.index == cvaIndex;
		});
			
		if (idx != -1)
		{
			CVAData data = CVAHelper.Config.items[idx];
			
			if (data.delay == 0)
			{
				_cvaIndex = cvaIndex;
				_cvaUnlockTime = 0;
				
				StorageManagerCached.WriteCached("Player.CVAIDX", _cvaIndex);
				StorageManagerCached.WriteCached("Player.CVAUT", _cvaUnlockTime);
				StorageManagerCached.Flush();
			}
		}
	}
	
	/// <summary>
	/// Looks up the config entry whose index equals _cvaIndex. Returns null when the stored index
	/// no longer exists.
	/// </summary>
	private CVAData GetCurrentCVA()
	{
		int idx = CVAHelper.Config.items.FindIndex(delegate(CVAData item) {
			return item.index == _cvaIndex;
		});
		
		if (idx == -1)
		{
			return null;
		}
		
		return CVAHelper.Config.items[idx];
	}
	
	/// <summary>
	/// The config stores isIndirect as text, and only the exact string "true" counts.
	/// </summary>
	public bool IsCVAIndirect()
	{
		return GetCurrentCVA() != null && GetCurrentCVA().isIndirect == "true";
	}
	
	/// <summary>
	/// Locked while the current time is before the unlock tick; an unlock time of 0 means no lock.
	/// </summary>
	public bool IsCVALocked()
	{
		if (_cvaUnlockTime > 0)
		{
			DateTime nowDate = ServerTimeHelper.GetCurrentLocalTime();
			long nowTicks = nowDate.Ticks;
			return nowTicks < _cvaUnlockTime;
		}
		
		return false;
	}
	
	/// <summary>
	/// Whole seconds until unlock, truncated, or 0 when there is no lock or it has passed. An
	/// unlock 90.7 seconds away gives 90.
	/// </summary>
	public int GetCVALockTimeLeftSec()
	{
		if (_cvaUnlockTime > 0)
		{
			DateTime nowDate = ServerTimeHelper.GetCurrentLocalTime();
			long nowTicks = nowDate.Ticks;
			if (nowTicks > _cvaUnlockTime)
				return 0;
			
			return (int) new TimeSpan(_cvaUnlockTime - nowDate.Ticks).TotalSeconds;
		}
		return 0;
	}
	
	/// <summary>
	/// Smallest index among the non-indirect entries, or int.MaxValue when there are none.
	/// </summary>
	private int GetFirstCVAIndex()
	{
		int resultIndex = int.MaxValue;
		for (int i = 0; i < CVAHelper.Config.items.Count; ++i)
		{
			// Indirect CVA can be displayed anytime, so it should be excluded from the CVA sequence.
			if (CVAHelper.Config.items[i].isIndirect != "true")
				resultIndex = Mathf.Min(resultIndex, CVAHelper.Config.items[i].index);
		}
		
		return resultIndex;
	}
	
	/// <summary>
	/// Smallest non-indirect index greater than the given one, wrapping to the first. With
	/// non-indirect indexes 1, 3 and 5, from 3 it gives 5, and from 5 it wraps to 1.
	/// </summary>
	private int GetNextCVAIndex(int index)
	{
		int resultIndex = int.MaxValue;
		for (int i = 0; i < CVAHelper.Config.items.Count; ++i)
		{
			if (CVAHelper.Config.items[i].index > index
			// Indirect CVA can be displayed anytime, so it should be excluded from the CVA sequence.
			&& CVAHelper.Config.items[i].isIndirect != "true")
				resultIndex = Mathf.Min(resultIndex, CVAHelper.Config.items[i].index);
		}
		
		if (resultIndex == int.MaxValue)
			return GetFirstCVAIndex();
		
		return resultIndex;
	}
	
	/// <summary>
	/// Moves to the first entry when the stored index is unknown, otherwise to the next one. It
	/// saves the index with no lock, and if the new entry has a delay, saves again with an unlock
	/// time that many seconds from now.
	/// </summary>
	public void NextCVA()
	{
		if (GetCurrentCVA() == null)
		{
			_cvaIndex = GetFirstCVAIndex();
		}
		else
		{
			_cvaIndex = GetNextCVAIndex(_cvaIndex);
		}
		
		_cvaUnlockTime = 0;
		
		StorageManagerCached.WriteCached("Player.CVAIDX", _cvaIndex);
		StorageManagerCached.WriteCached("Player.CVAUT", _cvaUnlockTime);
		StorageManagerCached.Flush();
		
		if (GetCurrentCVA().delay > 0)
		{
			DateTime date = ServerTimeHelper.GetCurrentLocalTime();
			date = date.AddSeconds(GetCurrentCVA().delay);
			_cvaUnlockTime = date.Ticks;
			StorageManagerCached.WriteCached("Player.CVAUT", _cvaUnlockTime);
			StorageManagerCached.Flush();
		}
	}
	
	/// <summary>
	/// Available only for an existing entry with zero delay. Entries with a delay never report a
	/// reward here, and the unlock time is not consulted.
	/// </summary>
	public bool IsCVARewardAvailable()
	{
		CVAData data = GetCurrentCVA();
		
		if (data == null)
			return false;
	
		return data.delay == 0;
	}
	
	public string GetCVARewardId()
	{
		CVAData data = GetCurrentCVA();
		
		if (data == null)
			return string.Empty;
		
		return data.rewardId;
	}
	
	public int GetCVABaseRewardAmount()
	{
		CVAData data = GetCurrentCVA();
		
		if (data == null)
			return 0;
		
		return data.amount;
	}
	
	/// <summary>
	/// Same bonus rule as the mission reward: base amount plus the suit bonus for the matching
	/// currency.
	/// </summary>
	public int GetCVARewardAmount()
    {
	    int rewardAmount = GetCVABaseRewardAmount();
        int suitBonus = 0;
        if (Utils.IsHardCurrency(GetCVARewardId()))
        {
            suitBonus = GetSuitBonus(SuitAttributeType.HC_BONUS);
        }
        else if (Utils.IsSoftCurrency(GetCVARewardId()))
        {
            suitBonus = GetSuitBonus(SuitAttributeType.SC_BONUS);
        }
        else if (Utils.IsGemsCurrency(GetCVARewardId()))
        {
            suitBonus = GetSuitBonus(SuitAttributeType.GC_BONUS);
        }
        rewardAmount += suitBonus;

	    return rewardAmount;
	}

	public string GetCVARewardName()
	{
		if(!MainSingleton.PlayerData.IsCVARewardAvailable())
			return string.Empty;

		return GetRewardNameByRewardId(GetCVARewardId(), GetCVABaseRewardAmount(), GetCVARewardAmount());
	}
	
	/// <summary>
	/// Empty unless the current entry has a reward available, which means it has no delay.
	/// </summary>
	public string GetCVAAdZone()
	{
		if(!MainSingleton.PlayerData.IsCVARewardAvailable())
			return string.Empty;
		
		return GetCurrentCVA().adZone;
	}
	
	public string GetCVARewardModelCamera()
	{
		if(!MainSingleton.PlayerData.IsCVARewardAvailable())
			return string.Empty;
		
		return GetRewardModelCameraByRewardId(GetCVARewardId());
	}
	
	public void SetCVARewardIcon(ShopItemImage shopItemImage)
	{
		if(!MainSingleton.PlayerData.IsCVARewardAvailable())
			return;
		
		SetRewardIconByRewardId(GetCVARewardId(), shopItemImage);
	}
	
	public bool CVARewardIsMysteryBox()
	{
		if(!MainSingleton.PlayerData.IsCVARewardAvailable())
			return false;
		
		return RewardIsMysteryBox (GetCVARewardId());
	}
	#endregion
	
	#region Offers
	/// <summary>
	/// Active offers are keyed by HashCode of the offer id, and each value is the activation tick,
	/// 0 until the timer starts. Obsolete and displayed offers are stored by the same hash.
	/// </summary>
	private XmlDictionary<int, long> _activeOffers = new XmlDictionary<int, long>();
	private List<int> _obsoleteOffers = new List<int>();
	private List<int> _displayedOffers = new List<int>();

	/// <summary>
	/// For a limited last offer that is still active, the first read starts its timer by storing
	/// the current tick and saving. It then returns the remaining seconds, floored at 0: time 3600
	/// with 600 seconds elapsed gives 3000. Every other case returns 0.
	/// </summary>
	public int LastOfferTimeLeftSec
	{
		get{
			OfferData offerData = LastOfferData;
			if(offerData.offerType == OfferType.LIMITED && _activeOffers.ContainsKey(LastOfferHashCode))
			{
				if(_activeOffers[LastOfferHashCode] == 0)
				{
					_activeOffers[LastOfferHashCode] = ServerTimeHelper.GetCurrentLocalTime().Ticks;
					StorageManagerCached.WriteCached("Player.ActiveOffers", _activeOffers);
					StorageManagerCached.Flush();
				}
	
				DateTime now = ServerTimeHelper.GetCurrentLocalTime();
	
				TimeSpan timePassed = new TimeSpan(now.Ticks - _activeOffers[LastOfferHashCode]);
				
				return Mathf.Max(0, offerData.time - (int)timePassed.TotalSeconds);
			}
			else
			{
				return 0;
			}
		}
	}
	
	public OfferData LastOfferData
	{
		get
		{
			return GetOfferData (LastOfferId);
		}
	}
	
	/// <summary>
	/// Sums each character times 31, XORed with its distance from the end of the string. For "ab",
	/// (97*31)^1 = 3006 plus (98*31)^0 = 3038 gives 6044. Different ids can produce the same value.
	/// </summary>
	private int HashCode(string s)
	{
		int result = 0;
		
		for (int i = 0; i < s.Length; i ++)
		{
			result += (s[i] * 31) ^ (s.Length - (i + 1));
		}	
		
		return result;
	}
	
	/// <summary>
	/// 0 for an empty last offer id, otherwise the hash of that id.
	/// </summary>
	public int LastOfferHashCode
	{
		get
		{
			string LastOfferId = this.LastOfferId;
				
			if (string.IsNullOrEmpty(LastOfferId))
				return 0;

			return HashCode(LastOfferId);
		}
	}
	
	/// <summary>
	/// Read straight from storage on each access; the setter writes and flushes.
	/// </summary>
	public string LastOfferId
	{
		get
		{
			return StorageHelper.ReadString("Player.LastOfferId", string.Empty);
		}
		set
		{
			StorageManagerCached.WriteCached("Player.LastOfferId", value);
			StorageManagerCached.Flush();
		}
	}
	
	OfferData GetOfferData(string offerId)
	{
		int idx = OffersHelper.Config.items.FindIndex(delegate(OfferData offer) {
			return offer.id == offerId;
		});
		
		return idx != -1 ? OffersHelper.Config.items[idx] : null;
	}

	/// <summary>
	/// Matches config offers by the hash of their id and returns the first match. Returns null when
	/// the offer is no longer in the config.
	/// </summary>
	OfferData GetOfferData(int offerHashCode)
	{
		int idx = OffersHelper.Config.items.FindIndex(delegate(OfferData offer) {
			return HashCode(offer.id) == offerHashCode;
		});

		return idx != -1 ? OffersHelper.Config.items[idx] : null;
	}

	/// <summary>
	/// Activates the first config offer that is enabled, targets this item, is neither active nor
	/// obsolete, and whose weapon item is not already purchased. At most one offer is activated per
	/// call.
	/// </summary>
	public void TryActivateOffer(string itemId)
	{	
		int idx = OffersHelper.Config.items.FindIndex(delegate(OfferData offer) {
			WeaponShopItem shopItem = MainSingleton.ShopData.FindWeaponItemByGameId(offer.itemId);
			if (shopItem != null && shopItem.IsPurchased())
				return false;
			
			if (_activeOffers.ContainsKey(HashCode(offer.id)))
				return false;
			
			return offer.enabled != 0 && offer.itemId == itemId && !_obsoleteOffers.Contains(HashCode(offer.id));
		});
		
		if (idx != -1)
		{
			ActivateOffer(OffersHelper.Config.items[idx].id);
		}
	}
	
	/// <summary>
	/// Same rules as the item overload, but matched by mission; an offer with condition ALWAYS
	/// matches any condition passed in.
	/// </summary>
	public void TryActivateOffer(string missionId, MissionCondition missionCondition)
	{
		int idx = OffersHelper.Config.items.FindIndex(delegate(OfferData offer) {
			WeaponShopItem shopItem = MainSingleton.ShopData.FindWeaponItemByGameId(offer.itemId);
			if (shopItem != null && shopItem.IsPurchased())
				return false;
			
			if (_activeOffers.ContainsKey(HashCode(offer.id)))
				return false;
			
			return offer.enabled != 0 && offer.missionId == missionId && (offer.missionCondition == MissionCondition.ALWAYS || offer.missionCondition == missionCondition) && !_obsoleteOffers.Contains(HashCode(offer.id));
		});
		
		if (idx != -1)
		{
			ActivateOffer(OffersHelper.Config.items[idx].id);
		}
	}
	
	/// <summary>
	/// A new offer is added with tick 0, so its time window starts on the first
	/// LastOfferTimeLeftSec read, and its activation is announced only once. Reactivating an active
	/// offer just makes it the last offer again. The table is saved and flushed either way.
	/// </summary>
	void ActivateOffer(string offerId)
	{
		if (!_activeOffers.ContainsKey(HashCode(offerId)))
		{
			_activeOffers.Add(HashCode(offerId), 0);
			OffersHelper.NotifyOfferActivated(offerId);
		}
		
		LastOfferId = offerId;

		StorageManagerCached.WriteCached("Player.ActiveOffers", _activeOffers);
		StorageManagerCached.Flush();
	}
	
	/// <summary>
	/// Collects offers to retire while enumerating the keys and removes them only after the loop,
	/// because removing entries during enumeration would break it. It retires offers missing from
	/// the config, limited offers past their time, and every one-time offer present at the call.
	/// Each moves from active to obsolete, and storage is written only when something was retired.
	/// </summary>
	public void ProcessOffers()
	{
		List<int> processedOffers = null;
		Action<int> ProcessOffer = delegate(int offerId) {
			if (processedOffers == null)
			{
				processedOffers = new List<int>();
			}
			
			processedOffers.Add(offerId);
		};
		
		foreach (int offerId in _activeOffers.Keys)
		{
			OfferData data = GetOfferData(offerId);
			if (data == null)
			{
				ProcessOffer(offerId);
				continue;
			}
			
			if (data.offerType == OfferType.LIMITED)
			{
				DateTime now = ServerTimeHelper.GetCurrentLocalTime();
	
				TimeSpan timePassed = new TimeSpan(now.Ticks - _activeOffers[offerId]);
				if ((int)timePassed.TotalSeconds > data.time)
				{
					ProcessOffer(offerId);
				}
			}
			else if (data.offerType == OfferType.ONETIME)
			{
				ProcessOffer(offerId);
			}
		}
		
		if (processedOffers != null)
		{
			foreach (int offerId in processedOffers)
			{
				_activeOffers.Remove(offerId);
				_obsoleteOffers.Add(offerId);
			}
			
			StorageManagerCached.WriteCached("Player.ActiveOffers", _activeOffers);
			StorageManagerCached.WriteCached("Player.ObsoleteOffers", _obsoleteOffers);
			StorageManagerCached.Flush();
		}
	}
	
	public OfferData GetActiveOffer(string itemId)
	{
		int offerTimeLeft = 0;
		return GetActiveOffer(itemId, out offerTimeLeft);
	}
	
	/// <summary>
	/// One-time offers for the item come first and report 0 seconds. Otherwise the first limited
	/// offer with time left is returned with its remaining seconds. Returns null when none applies.
	/// </summary>
	public OfferData GetActiveOffer(string itemId, out int offerTimeLeftSec)
	{
		offerTimeLeftSec = 0;
		foreach (int offerId in _activeOffers.Keys)
		{
			OfferData data = GetOfferData(offerId);
			if (data == null)
			{
				continue;
			}
			
			if (data.itemId == itemId && data.offerType == OfferType.ONETIME)
			{
				return data;
			}
		}
		
		foreach (int offerId in _activeOffers.Keys)
		{
			OfferData data = GetOfferData(offerId);
			if (data == null)
			{
				continue;
			}
			
			if (data.itemId == itemId && data.offerType == OfferType.LIMITED)
			{
				DateTime now = ServerTimeHelper.GetCurrentLocalTime();
				TimeSpan timePassed = new TimeSpan(now.Ticks - _activeOffers[offerId]);
				
				int timeLeft = Mathf.Max(0, data.time - (int)timePassed.TotalSeconds);
				if (timeLeft <= 0)
				{
					continue;
				}
				
				offerTimeLeftSec = timeLeft;
				return data;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Retires only the first active offer found for the item and stops at once, since the key
	/// collection is being enumerated while the table changes.
	/// </summary>
	public void DeactivateOfferForItem(string itemId)
	{
		foreach (int offerId in _activeOffers.Keys)
		{
			OfferData data = GetOfferData(offerId);
			if (data == null)
			{
				continue;
			}
			
			if (data.itemId == itemId)
			{
				_activeOffers.Remove(HashCode(data.id));
				_obsoleteOffers.Add(HashCode(data.id));
			
				StorageManagerCached.WriteCached("Player.ActiveOffers", _activeOffers);
				StorageManagerCached.WriteCached("Player.ObsoleteOffers", _obsoleteOffers);
				StorageManagerCached.Flush();
			
				break;
			}
		}
	}
	
	/// <summary>
	/// Compares by hash, because the displayed list stores hashes rather than ids.
	/// </summary>
	public bool IsOfferDisplayed(string offerId)
	{
		return _displayedOffers.FindIndex(o => { return o == HashCode(offerId); }) != -1;
	}
	
	public void MarkOfferAsDisplayed(string offerId)
	{
		if (!IsOfferDisplayed(offerId))
		{
			_displayedOffers.Add(HashCode(offerId));
			StorageManagerCached.WriteCached("Player.DisplayedOffers", _displayedOffers);
			StorageManagerCached.Flush();
		}
	}
	#endregion
	
	#region Statistic
	/// <summary>
	/// Completed missions, stored as HashCode values of their ids.
	/// </summary>
	private List<int> _completedMissions = new List<int>();
		
	/// <summary>
	/// The stored count is raised to the number of passed levels when it is lower, so the result is
	/// never below PassedLevelsCount. The setter flushes.
	/// </summary>
	public int NumMissionsCompleted
	{
		get 
		{
			int count= StorageHelper.ReadInt("Player.NumMissionsCompleted", 0);
			if (count < MainSingleton.LevelProgression.PassedLevelsCount)
			{
				count = MainSingleton.LevelProgression.PassedLevelsCount;	
			}
			return count;
		}
		set 
		{ 
			StorageManagerCached.WriteCached("Player.NumMissionsCompleted", value); 
			StorageManagerCached.Flush();
		}
	}
	
	/// <summary>
	/// Read from storage on each access; the setter writes without flushing.
	/// </summary>
	public int NumKilledEnemies
	{
		get 
		{ 
			return StorageHelper.ReadInt("Player.NumKilledEnemies", 0); 
		}
		set 
		{ 
			StorageManagerCached.WriteCached("Player.NumKilledEnemies", value); 
		}
	}

	public bool IsMissionCompleted(string missionId)
	{
		return _completedMissions.Contains(HashCode(missionId));
	}
	
	/// <summary>
	/// Adds the mission's hash once and flushes; repeated calls do nothing.
	/// </summary>
	public void SetMissionCompleted(string missionId, bool flag)
	{
		if (!IsMissionCompleted(missionId))
		{
			_completedMissions.Add(HashCode(missionId));
			StorageManagerCached.WriteCached("Player.CompletedMissions", _completedMissions);
			StorageManagerCached.Flush();
		}
	}
	#endregion

    #region OfferPresent
    /// <summary>
    /// The setter writes without flushing.
    /// </summary>
    private Encrypted<int> _hcGift = new Encrypted<int>(0);

    public int HCGift
    {
        get { return _hcGift; }
        set {
            _hcGift = value;
			StorageManagerCached.WriteCached("Player.HCGift", (int)_hcGift);
		}
    }
    #endregion

	#region ZenmetorOnPlayerId
	
	public string ZenmetorOnPlayerId { get; private set; }
	
	/// <summary>
	/// Stored and flushed immediately; LoadSave restores it.
	/// </summary>
	public void SetZenmetorOnPlayerId(string playerId)
	{
		ZenmetorOnPlayerId = playerId;
		StorageManagerCached.WriteCached("Player.ZenmetorOnPlayerId", ZenmetorOnPlayerId);
	
		StorageManagerCached.Flush();
	}

	#endregion
	
	#region private functions for init

	/// <summary>
	/// Sets every value to its configured default, including one stack of the default air strike.
	/// LoadSave then overwrites each value that has a saved entry, using the default as the
	/// fallback.
	/// </summary>
	private void Init()
    {
        _softCurrency = PlayerHelper.Config.DefaultSoftCurrency;
        _hardCurrency = PlayerHelper.Config.DefaultHardCurrency;
        _gemsCurrency = PlayerHelper.Config.DefaultGemsCurrency;

        _grenadesCount = PlayerHelper.Config.GrenadesAmount;

        _revivesAmount = PlayerHelper.Config.RevivesAmount;
        
        _medkitsCount = PlayerHelper.Config.MedkitsAmount;
        
        PowerupAirStrike strike = new PowerupAirStrike(PlayerHelper.Config.AirStrikeDamage, PlayerHelper.Config.AirStrikeSeconds);
        _airStrikes.Add(strike, PlayerHelper.Config.AirStrikeAmount);

		_showedHintChangeCover = false;
		
		ZenmetorOnPlayerId = string.Empty;

        LoadSave();
    }

    /// <summary>
    /// Runs CheckFeaturesVersions before any saved value is read. It then restores currencies,
    /// energy, lists, offers, weapons, suit state, armor, powerups, flags, options and CVA state.
    /// It flushes only when loading bought a weapon or a feature version was written; plain reads
    /// do not save.
    /// </summary>
    private void LoadSave()
    {		
		// checking feature releases:
		bool requiredFlush = CheckFeaturesVersions();
		
        bool weaponPurchased = false;

		_hardCurrency = StorageHelper.ReadInt("Player.HardCurrency", _hardCurrency);

        _softCurrency = StorageHelper.ReadInt("Player.SoftCurrency", _softCurrency);
        
        _gemsCurrency = StorageHelper.ReadInt("Player.GemsCurrency", _gemsCurrency);
		
		_trialPayPoints = StorageHelper.ReadInt("Player.TrialPayPoints", _trialPayPoints);
        
        _hcGift = StorageHelper.ReadInt("Player.HCGift", _hcGift);

		_energy = StorageHelper.ReadInt("Player.Energy", _energy);
		_extraEnergy = StorageHelper.ReadInt("Player.ExtraEnergy", _extraEnergy);

		_rateMeDone = StorageHelper.ReadBool("Player.RateMeDone", _rateMeDone);
		_rateMeMissions = StorageHelper.ReadXml<List<string>>("Player.RateMeMissions", _rateMeMissions);
		_cvaMissions = StorageHelper.ReadXml<List<string>>("Player.CVAMissions", _cvaMissions);

        _activeOffers = StorageHelper.ReadXml<XmlDictionary<int, long>>("Player.ActiveOffers", _activeOffers);
        _obsoleteOffers = StorageHelper.ReadXml<List<int>>("Player.ObsoleteOffers", _obsoleteOffers);
		_displayedOffers = StorageHelper.ReadXml<List<int>>("Player.DisplayedOffers", _displayedOffers);
		_completedMissions = StorageHelper.ReadXml<List<int>>("Player.CompletedMissions", _completedMissions);
		
		_subscriptions = StorageHelper.ReadXml<List<SubscriptionProgressionInformation>>("Player.Subscriptions", _subscriptions);
			
        // Each slot loads its saved id. When none is saved, it uses the config default for that
        // slot if one exists, otherwise an empty id, which leaves the slot null.
        for (int i = 0; i < _playerWeaponDatas.Length; i++)
        {
            LoadWeapon(
                i,
                StorageHelper.ReadString(
                    PlayerHelper.Config.WeaponSaveIds[i],
                    i < PlayerHelper.Config.DefaultWeapons.Length ? PlayerHelper.Config.DefaultWeapons[i] : string.Empty),
                ref weaponPurchased);
        }

        // Null when no suit was ever saved; the default suit is then granted by the first suit
        // access.
        _suitPieces = StorageHelper.ReadXml<List<string>>("Player.SuitPieces", null);
   
  		_equippedHelmetId = StorageHelper.ReadString("Player.EquippedHelmetId", string.Empty);
       
		_equippedHeadId = StorageHelper.ReadString("Player.EquippedHeadId", string.Empty);
        
		_equippedChestId = StorageHelper.ReadString("Player.EquippedChestId", string.Empty);
       
        _equippedLegsId = StorageHelper.ReadString("Player.EquippedLegsId", string.Empty);

        _armors = StorageHelper.ReadXml<XmlDictionary<string, int>>("Player.Armors", null);
		
		if(_armors == null)
			_armors = new XmlDictionary<string,int>();
		
        _currentArmorId = StorageHelper.ReadString("Player.CurrentArmorId", PlayerHelper.Config.DefaultArmorId);
		
        // The saved table replaces the one Init seeded only when it has entries, so an empty saved
        // table keeps the configured default strike.
        XmlDictionary<PowerupAirStrike, int> strikes = StorageHelper.ReadXml<XmlDictionary<PowerupAirStrike, int>>("Player.AirStrike", null);
        if (strikes != null && strikes.Count > 0)
        {
            _airStrikes = strikes;
        }
        RemoveTutorialAirStrike();

        _energyDrinks = StorageHelper.ReadXml<XmlDictionary<PowerupEnergyDrink, int>>("Player.EnergyDrink",
            new XmlDictionary<PowerupEnergyDrink, int>(new PowerupEnergyDrink.EnergyDrinkEquialityCompared()));
        
        _grenadesCount = StorageHelper.ReadInt("Player.GrenadesAmount", _grenadesCount);
        
        _medkitsCount = StorageHelper.ReadInt("Player.MedkitsAmount", _medkitsCount);

        _revivesAmount = StorageHelper.ReadInt("Player.RevivesAmount", _revivesAmount);

		_currentRegion = StorageHelper.ReadInt("Player.CurrentRegion", _currentRegion);
		
		_showedHintChangeCover = StorageHelper.ReadBool ("Player.ShowedHintChangeCover", _showedHintChangeCover);
		_showedHintChangeCover2 = StorageHelper.ReadBool ("Player.ShowedHintChangeCover2", _showedHintChangeCover2);
		_showedHintUseMedKit = StorageHelper.ReadBool ("Player.ShowedHintUseMedKit", _showedHintUseMedKit);
		_showedHintTankBazooka = StorageHelper.ReadBool ("Player.ShowedHintTankBazooka", _showedHintTankBazooka);
        _isBureauUnlocked = StorageHelper.ReadBool("Player.UnlockBureau", false);

		_showedHintTankGrenade = StorageHelper.ReadBool("Player.ShowedHintTankGrenade", _showedHintTankGrenade);
		
		// The sensitivity fields are static, so all PlayerData instances share them; they are
		// loaded here.
		_sensitivity = StorageHelper.ReadFloat("GameOptions.Sensitivity", DEFAULT_SENSITIVITY);
		_scopeSensitivity = StorageHelper.ReadFloat("GameOptions.ScopeSensitivity", DEFAULT_SCOPE_SENSITIVITY);

        GameStatistic.SetValue("mission_name", StorageHelper.ReadString("Player.LastPlayedMissionID", "none"));
        GameStatistic.SetValue("kontagent_mission_id", StorageHelper.ReadInt("Player.LastPlayedKontagentMissionID", 0)); 

		_tutorialArrowShowsNumber = StorageHelper.ReadInt ("Player.TutorialArrowShowNumber", 0); 
		_tutorialArrowGrenadeShowsNumber = StorageHelper.ReadInt ("Player.TutorialArrowGrenadeShowNumber", 0);
		
		_lastIAPTransactionID = StorageHelper.ReadString("Player.LastIAPTransactionID", string.Empty);
		
		ZenmetorOnPlayerId = StorageHelper.ReadString("Player.ZenmetorOnPlayerId", string.Empty);
		
		_cvaIndex = StorageHelper.ReadInt("Player.CVAIDX", _cvaIndex);
		_cvaUnlockTime = StorageHelper.ReadLong("Player.CVAUT", _cvaUnlockTime);
		
        if (weaponPurchased || requiredFlush)
        {
            StorageManagerCached.Flush();
        }
    }
	#endregion
	
	#region options
	private static float _sensitivity = DEFAULT_SENSITIVITY;
	public float Sensitivity
	{
		get
		{
			return _sensitivity;
		}
		set
		{
			// Values are clamped to 0..1 before saving, so 1.4 becomes 1.
			_sensitivity = Mathf.Clamp01(value);
			StorageManagerCached.WriteCached("GameOptions.Sensitivity", _sensitivity);
		}
	}

	public const float DEFAULT_SENSITIVITY = 0.55f;
	
	private static float _scopeSensitivity = DEFAULT_SCOPE_SENSITIVITY;
	public float ScopeSensitivity
	{
		get
		{
			return _scopeSensitivity;
		}
		set
		{
			_scopeSensitivity = Mathf.Clamp01(value);
			StorageManagerCached.WriteCached("GameOptions.ScopeSensitivity", _scopeSensitivity);
		}
	}
	
	public const float DEFAULT_SCOPE_SENSITIVITY = 0.55f;
	#endregion
	
	private int _tutorialArrowGrenadeShowsNumber;
	private int _tutorialArrowShowsNumber;

	public string StatsTreeId { get {return	String.Empty;} }
	public string StatsEntityId  { get {return String.Empty;} }
	
	/// <summary>
	/// Read through ReadXml on each access, and written through the cache without a flush.
	/// </summary>
	public string LastRewardedMysteryBoxId
	{
		get
		{
            return StorageHelper.ReadXml<string>("Player.LastRewardedMysteryBoxId", string.Empty);
		}
		set
		{
			StorageManagerCached.WriteCached("Player.LastRewardedMysteryBoxId", value);
		}
	}
	
	public string LastRewardedMysteryBoxItemId
	{
		get
		{
            return StorageHelper.ReadXml<string>("Player.LastRewardedMysteryBoxItemId", string.Empty);
		}
		set
		{
			StorageManagerCached.WriteCached("Player.LastRewardedMysteryBoxItemId", value);
		}
	}

	#region MBSpin
	/// <summary>
	/// Reads the whole dropped-item table from storage on each call. Returns an empty string when
	/// the box has no entry.
	/// </summary>
	public string GetDroppedMysteryBoxItem(string mysteryBoxId)
	{
		string result = string.Empty;
		
		XmlDictionary<string, string> droppedItems = StorageHelper.ReadXml<XmlDictionary<string, string>>("Player.DroppedItems", null); 
		if (droppedItems != null && droppedItems.ContainsKey(mysteryBoxId))
		{
			result = droppedItems[mysteryBoxId];
		}
		
		return result;
	}
	
	/// <summary>
	/// Replaces the box's entry, creating the table when none is saved, then writes and flushes.
	/// </summary>
	public void SetDroppedMysteryBoxItem(string mysteryBoxId, string itemId)
	{
		XmlDictionary<string, string> droppedItems = StorageHelper.ReadXml<XmlDictionary<string, string>>("Player.DroppedItems", null);
		if (droppedItems == null)
			droppedItems = new XmlDictionary<string, string>();
		
		if (droppedItems.ContainsKey(mysteryBoxId))
		{
			droppedItems[mysteryBoxId] = itemId;
		}
		else
		{
			droppedItems.Add(mysteryBoxId, itemId);	
		}
			
		StorageManagerCached.WriteCached("Player.DroppedItems", droppedItems);
		StorageManagerCached.Flush();
	}
	
	public int GetMysteryBoxSpinCount(string mysteryBoxId)
	{
		int result = 0;
		
		XmlDictionary<string, int> mysteryBoxs = StorageHelper.ReadXml<XmlDictionary<string, int>>("Player.MysteryBoxs", null); 
		if (mysteryBoxs != null && mysteryBoxs.ContainsKey(mysteryBoxId))
		{
			result = mysteryBoxs[mysteryBoxId];
		}
		
		return result;
	}
	
	/// <summary>
	/// Set overwrites the count, while AddMysteryBoxSpinCount adds to it: a box at 3 becomes 5
	/// after adding 2.
	/// </summary>
	public void SetMysteryBoxSpinCount(string mysteryBoxId, int count)
	{
		XmlDictionary<string, int> mysteryBoxs = StorageHelper.ReadXml<XmlDictionary<string, int>>("Player.MysteryBoxs", null);
		if (mysteryBoxs == null)
			mysteryBoxs = new XmlDictionary<string, int>();
		
		if (mysteryBoxs.ContainsKey(mysteryBoxId))
		{
			mysteryBoxs[mysteryBoxId] = count;
		}
		else
		{
			mysteryBoxs.Add(mysteryBoxId, count);	
		}
			
		StorageManagerCached.WriteCached("Player.MysteryBoxs", mysteryBoxs);
		StorageManagerCached.Flush();
	}
	
	public void AddMysteryBoxSpinCount(string mysteryBoxId, int count)
	{
		XmlDictionary<string, int> mysteryBoxs = StorageHelper.ReadXml<XmlDictionary<string, int>>("Player.MysteryBoxs", null);
		if (mysteryBoxs == null)
			mysteryBoxs = new XmlDictionary<string, int>();
		
		if (mysteryBoxs.ContainsKey(mysteryBoxId))
		{
			mysteryBoxs[mysteryBoxId] += count;
		}
		else
		{
			mysteryBoxs.Add(mysteryBoxId, count);	
		}
			
		StorageManagerCached.WriteCached("Player.MysteryBoxs", mysteryBoxs);
		StorageManagerCached.Flush();
	}
	#endregion
	
	/// <summary>
	/// Values outside 0..MaxTutorialArrowShowsNumber are ignored rather than clamped. With a
	/// maximum of 3, setting 5 keeps the old value.
	/// </summary>
	public int TutorialArrowGrenadeShowNumber
	{
		get
		{
			return _tutorialArrowGrenadeShowsNumber;
		}
		set
		{
            if (value >= 0 && value <= PlayerHelper.Config.MaxTutorialArrowShowsNumber)
			{
                _tutorialArrowGrenadeShowsNumber = value;
				StorageManagerCached.WriteCached("Player.TutorialArrowGrenadeShowNumber", _tutorialArrowGrenadeShowsNumber);
			}
		}
	}
	
	public int TutorialArrowShowNumber
	{
		get
		{
			return _tutorialArrowShowsNumber;
		}
		set
		{
            if (value >= 0 && value <= PlayerHelper.Config.MaxTutorialArrowShowsNumber)
			{
                _tutorialArrowShowsNumber = value;
				StorageManagerCached.WriteCached("Player.TutorialArrowShowNumber", _tutorialArrowShowsNumber);
			}
		}
	}

	#region Check features
	/// <summary>
	/// When storage loading failed, every feature is stamped with its current version and no
	/// migration runs. Otherwise each feature whose saved version is below the config version is
	/// migrated and stamped, so it runs once; only the wrong-weapon-ids feature has a migration.
	/// Saved 0 against config 1 migrates now and is skipped on the next launch. Returns whether
	/// anything was written.
	/// </summary>
	public bool CheckFeaturesVersions()
	{
		bool requiredFlush = false;
		
		if(StorageManagerCached.LoadWasFailed)
		{
			foreach(FeatureData featureData in PlayerHelper.Config.features)
			{
				StorageManagerCached.WriteCached("Player.Feature_" + featureData.name, featureData.version);
				requiredFlush = true;
			}			
		}
		else
		{
			foreach(FeatureData featureData in PlayerHelper.Config.features)
			{
				int version = StorageHelper.ReadInt("Player.Feature_" + featureData.name, 0);
				
				if(version < featureData.version)
				{
					if(featureData.name == FEATURE_WRONG_WEAPON_IDS)
					{
						FixWrongWeaponIds();
					}
					
					StorageManagerCached.WriteCached("Player.Feature_" + featureData.name, featureData.version);
					requiredFlush = true;
				}
			}
		}
		
		return requiredFlush;
	}
	
	/// <summary>
	/// Name of the feature whose version bump runs the weapon id migration below.
	/// </summary>
	public static string FEATURE_WRONG_WEAPON_IDS = "wrongWeaponIds";

	/// <summary>
	/// For each weapon whose oldID differs from its id, moves save data from the old id to the new
	/// one. That covers the purchased and discovered flags, the stored current weapon id, slot ids
	/// and upgrade entries. Upgrades are written back once at the end, and only when at least one
	/// entry moved.
	/// </summary>
	private void FixWrongWeaponIds()
	{
		string currentWapondId = StorageHelper.ReadString("Player.CurrentWapondId", string.Empty);
		XmlDictionary<string, XmlDictionary<string, UpgradeManager.Upgrade>> upgrades = UpgradeManager.ReadUpgradesFromSave();
		bool upgradesChanged = false;
		
		WeaponsConfig wc = Singleton<WeaponManager>.Instance.WeaponsConfig;
		
		foreach(WeaponData wd in wc.items)
		{
			if(!string.IsNullOrEmpty(wd.oldID) && wd.oldID != wd.id)
			{
				// A flag is copied only when true, and the old key is removed after the new one is
				// written.
				bool purchased = StorageHelper.ReadBool("Weapon" + wd.oldID + ".Purchased", false);
				if(purchased)
				{
					StorageManagerCached.WriteCached("Weapon" + wd.id + ".Purchased", true);
					StorageManagerCached.Remove("Weapon" + wd.oldID + ".Purchased");
				}
				
				bool discovered = StorageHelper.ReadBool("Weapon" + wd.oldID + ".Discovered", false);
				if(discovered)
				{
					StorageManagerCached.WriteCached("Weapon" + wd.id + ".Discovered", true);
					StorageManagerCached.Remove("Weapon" + wd.oldID + ".Discovered");
				}
				
				if(currentWapondId == wd.oldID)
				{
					StorageManagerCached.WriteCached("Player.CurrentWapondId", wd.id);
				}

				// Slot ids are read from storage rather than from _playerWeaponDatas. When called
				// from LoadSave, this runs before the slots are loaded.
				for(int i = 0; i < _playerWeaponDatas.Length; ++i)
				{
					string id = StorageHelper.ReadString(PlayerHelper.Config.WeaponSaveIds[i], string.Empty);
					if(!string.IsNullOrEmpty(id) && id == wd.oldID)
					{
						StorageManagerCached.WriteCached(PlayerHelper.Config.WeaponSaveIds[i], wd.id);
					}
				}
				
				XmlDictionary<string, UpgradeManager.Upgrade> upgradesForWeapon;
				// The weapon's upgrade entry is moved under the new id.
				if(upgrades.TryGetValue(wd.oldID, out upgradesForWeapon))
				{
					upgrades.Remove(wd.oldID);
					upgrades.Add(wd.id, upgradesForWeapon);
					upgradesChanged = true;
				}
			}
		}
		
		if(upgradesChanged)
			UpgradeManager.WriteUpgradesToSave(upgrades);
	}
	#endregion
}
