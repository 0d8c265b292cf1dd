/*
 * Shows one reward tile of a mystery box or lucky wheel. Awake caches child widgets by path, and
 * the Init overloads fill in the name, power, region label, flag texture and item image. A mission
 * resolves to a shop item or to a box part, and a part ends in the overload that takes reward
 * type, id, name and featured flag. The background methods switch between the common, featured and
 * tinted selected sprites. ReciveReward records analytics and saves the reward once per Reset.
 * Animate starts a coroutine that drives the LuckyWheelRewardAnimation found via
 * Util.FindComponentUpwards, holds it at the apogee until AllowToCompleteAnimation is called, then
 * resets and disables it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MysteryBoxItem : NUIElement
{
	public GameObject FeaturedFx;

	public GameObject RewardFx;

	public GameObject SoftCurrencyRewardFx;

	/// <summary>
	/// When true, each Init removes a UIPanel on this object if one is present.
	/// </summary>
	public bool destroyUIPanels = true;

	private UISprite commonBackground;

	private UISprite featuredBackground;

	private UISprite selectedBackground;

	private UILabel itemName;

	private UILabel itemPower;

	private UILabel itemRegion;

	private UISprite itemPowerIcon;

	private UITexture itemSuitBG;

	private UITexture itemRegionBG;

	private UITexture itemFlagFrame;

	/// <summary>
	/// Set by ReciveReward and cleared only by Reset, so a reward is saved at most once between
	/// resets.
	/// </summary>
	private bool _isRewardReceived;

	private RegionFlagLoader _flagLoader;

	private ShopItemImage _shopItemImage;

	/// <summary>
	/// True from Animate until PlayAnimation finishes; IsRewardReceived reports false meanwhile.
	/// </summary>
	private bool _animationIsPlaying;

	/// <summary>
	/// Until this is set, PlayAnimation stops advancing time once the apogee is reached.
	/// </summary>
	private bool _allowToCompleteAnimation;

	public MysteryBoxPartShopItem itemData { get; set; }

	/// <summary>
	/// Looked up lazily on first access and cached, so Init can use it before or after Awake.
	/// </summary>
	public ShopItemImage shopItemImage
	{
		get
		{
			if (_shopItemImage == null)
			{
				GetComponent(ref _shopItemImage, "Local/Panel2/ShopItemImage");
			}
			return _shopItemImage;
		}
	}

	private void Awake()
	{
		// GetComponent paths are required; the selected and suit backgrounds use TryGetComponent
		// and are optional.
		GetComponent(ref commonBackground, "Local/Panel1/CommonBackground");
		GetComponent(ref featuredBackground, "Local/Panel1/FeaturedBackground");
		TryGetComponent(ref selectedBackground, "Local/Panel1/SelectedBackground");
		GetComponent(ref itemName, "Local/Panel1/Name");
		GetComponent(ref itemPower, "Local/Panel1/Power");
		GetComponent(ref itemPowerIcon, "Local/Panel1/PowerIcon");
		GetComponent(ref itemRegion, "Local/Panel1/Region");
		GetComponent(ref itemRegionBG, "Local/Panel1/RegionBackground");
		TryGetComponent(ref itemSuitBG, "Local/Panel1/SuitBackground");
		// Without a suit background, itemSuitBG aliases the region background; the Init branches
		// switch the suit one off before switching the region one on, so the shared widget ends in
		// the state of the later call.
		if (!itemSuitBG)
		{
			GetComponent(ref itemSuitBG, "Local/Panel1/RegionBackground");
		}
		GetComponent(ref itemFlagFrame, "Local/Panel1/FlagFrame");
	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
		// Releases the flag loader so a pending texture callback does not target this destroyed
		// tile.
		RegionFlagLoader.UnHandleLoader(ref _flagLoader);
	}

	private void SetRegionFlag(Texture flag)
	{
		itemRegionBG.mainTexture = flag;
	}

	private void SetSuitFlag(Texture flag)
	{
		itemSuitBG.mainTexture = flag;
	}

	/// <summary>
	/// With a RewardItemId, the item is looked up in the shop config. A box with parts shows part
	/// idx % count, e.g. 3 parts and idx 4 give part 1, so indices wrap around the sorted list.
	/// Without an id, a temporary part is built from the mission's reward amount and type.
	/// </summary>
	public void Init(MissionData missionData, int idx, bool useMysteryBoxName)
	{
		bool hasRewardItem = !string.IsNullOrEmpty(missionData.RewardItemId);
		if (hasRewardItem)
		{
			CommonShopItem commonShopItem = MainSingleton.ShopData.ShopConfig.FindItemById(missionData.RewardItemId) as CommonShopItem;
			if (commonShopItem is MysteryBoxShopItem && (commonShopItem as MysteryBoxShopItem).Parts.Count > 0)
			{
				List<MysteryBoxPartShopItem> list = new List<MysteryBoxPartShopItem>((commonShopItem as MysteryBoxShopItem).Parts);
				// heroicOrder ordering is used only when every part has one; a single missing
				// value switches to weight ordering.
				bool hasHeroicOrder = true;
				list.ForEach(delegate(MysteryBoxPartShopItem p)
				{
					if (!p.heroicOrder.HasValue)
					{
						hasHeroicOrder = false;
					}
				});
				if (hasHeroicOrder)
				{
					list.Sort(delegate(MysteryBoxPartShopItem x, MysteryBoxPartShopItem y)
					{
						int xOrder = x.heroicOrder ?? 0;
						int? yOrder = y.heroicOrder;
						if (!yOrder.HasValue)
						{
							yOrder = 0;
						}
						// Sorts ascending by heroicOrder; equal orders compare as 1.
						return (xOrder >= yOrder) ? 1 : (-1);
					});
				}
				else
				{
					list.Sort(delegate(MysteryBoxPartShopItem x, MysteryBoxPartShopItem y)
					{
						// Featured parts are shifted by -100500 so they sort before unfeatured
						// ones, e.g. featured weight 10 becomes -100490 and precedes an unfeatured
						// weight 5; otherwise parts sort ascending by weight.
						bool xFirst = x.rewardWeight + ((x.featured == true) ? (-100500) : 0) < y.rewardWeight + ((y.featured == true) ? (-100500) : 0);
						return (!xFirst) ? 1 : (-1);
					});
				}
				MysteryBoxPartShopItem item = list[idx % list.Count];
				Init(item, true, false);
				if (useMysteryBoxName)
				{
					// The name is overwritten after the part Init, so the tile shows the box's
					// name over the part's name.
					itemName.text = commonShopItem.name;
				}
			}
			else
			{
				// Used for a non-box item or a box without parts; if the lookup is not a
				// CommonShopItem, the cast yields null and Init returns at once.
				Init(commonShopItem, true, false);
			}
		}
		else
		{
			MysteryBoxPartShopItem mysteryBoxPartShopItem = new MysteryBoxPartShopItem
			{
				rewardAmount = missionData.GetRewardAmount(),
				rewardType = missionData.GetRewardType()
			};
			Init(mysteryBoxPartShopItem, true, false);
		}
	}

	/// <summary>
	/// Shows a plain shop item, so itemData is cleared. Weapon, pack, suit and consumable set
	/// widget visibility; other types keep the current visibility. The featured background is
	/// always used.
	/// </summary>
	public void Init(CommonShopItem commonShopItem, bool initImage, bool reuseImage)
	{
		if (commonShopItem == null)
		{
			return;
		}
		itemData = null;
		if (commonShopItem is WeaponShopItem || commonShopItem is PackShopItem)
		{
			itemPower.gameObject.SetActive(true);
			itemRegion.gameObject.SetActive(true);
			itemPowerIcon.gameObject.SetActive(true);
			itemSuitBG.gameObject.SetActive(false);
			itemRegionBG.gameObject.SetActive(true);
			itemFlagFrame.gameObject.SetActive(commonShopItem is WeaponShopItem && (commonShopItem as WeaponShopItem).goldenBorder);
		}
		else if (commonShopItem is SuitShopItem)
		{
			itemPower.gameObject.SetActive(false);
			itemRegion.gameObject.SetActive(false);
			itemPowerIcon.gameObject.SetActive(false);
			itemRegionBG.gameObject.SetActive(false);
			itemSuitBG.gameObject.SetActive(true);
			itemFlagFrame.gameObject.SetActive(false);
		}
		else if (commonShopItem is ConsumableShopItem)
		{
			itemPower.gameObject.SetActive(false);
			itemRegion.gameObject.SetActive(false);
			itemPowerIcon.gameObject.SetActive(false);
			itemRegionBG.gameObject.SetActive(false);
			itemSuitBG.gameObject.SetActive(false);
			itemFlagFrame.gameObject.SetActive(false);
		}
		itemName.text = commonShopItem.name;
		if ((bool)GetComponent<UIPanel>() && destroyUIPanels)
		{
			UnityEngine.Object.Destroy(GetComponent<UIPanel>());
		}
		if (reuseImage)
		{
			shopItemImage.Reuse();
		}
		else if (initImage || shopItemImage.hasRenderTexture)
		{
			if (commonShopItem is ConsumableShopItem)
			{
				shopItemImage.Init(commonShopItem);
			}
			else if (commonShopItem is WeaponShopItem)
			{
				WeaponShopItem weaponShopItem = commonShopItem as WeaponShopItem;
				if (weaponShopItem != null)
				{
					shopItemImage.Init(weaponShopItem, false, false, false);
					PlayerWeaponData weaponById = Singleton<WeaponManager>.Instance.GetWeaponById(weaponShopItem.id);
					if (weaponById != null)
					{
						int i = weaponById.FirstRegionFromZero;
						int j = weaponById.LastRegionFromZero;
						// Region label is 1-based, e.g. first 0 and last 2 give "R1-3", while
						// first and last both 4 give "R5".
						itemRegion.text = "R" + ((i != j) ? (i + 1 + "-" + (j + 1)) : (i + 1).ToString());
						_flagLoader = new RegionFlagLoader(SetRegionFlag, weaponById.Flag);
					}
					else
					{
						itemRegion.text = string.Empty;
					}
					itemPower.text = weaponShopItem.formattedPower;
					itemRegionBG.shader = Shader.Find("Unlit/Transparent Colored");
					// Places and scales the region flag texture with fixed values for the weapon
					// layout.
					itemRegionBG.transform.localPosition = new Vector3(99.00238f, -153.7831f, itemRegionBG.transform.localPosition.z);
					itemRegionBG.transform.localScale = new Vector3(72f, 50.25f, 0f);
				}
			}
			else if (commonShopItem is SuitShopItem)
			{
				shopItemImage.Reset();
				SuitShopItem suitShopItem = commonShopItem as SuitShopItem;
				if (suitShopItem != null)
				{
					shopItemImage.InitWithPlayerRoot(suitShopItem, false);
					_flagLoader = new RegionFlagLoader(SetSuitFlag, suitShopItem.SuitFlag);
					itemSuitBG.shader = Shader.Find("Unlit/Transparent Colored");
					// Suit flag texture gets its own fixed position and scale.
					itemSuitBG.transform.localPosition = new Vector3(87f, -175f, itemSuitBG.transform.localPosition.z);
					itemSuitBG.transform.localScale = new Vector3(97f, 94f, 0f);
				}
			}
		}
		commonBackground.gameObject.SetActive(false);
		featuredBackground.gameObject.SetActive(true);
		TuneBackgroundAtlases();
		if (selectedBackground != null)
		{
			selectedBackground.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Tunes whichever background is active, common first, so it must run after the background
	/// visibility is set. The atlas and sprite are reloaded from Resources only when the current
	/// atlas name differs from the one for the present state (gameplay started or not).
	/// </summary>
	private void TuneBackgroundAtlases()
	{
		UISprite target = (commonBackground.gameObject.activeSelf ? commonBackground : featuredBackground);
		string name = (LevelRoot.IsGameplayStarted ? "UIAtlasCommon" : "UIAtlasShare");
		if (((Object)target.atlas).name != name)
		{
			target.atlas = Resources.Load("UI/Atlases/" + name, typeof(UIAtlas)) as UIAtlas;
			target.spriteName = (LevelRoot.IsGameplayStarted ? "PopupBG" : (commonBackground.gameObject.activeSelf ? "Weapon_background" : "ChaseItem_Back"));
		}
	}

	/// <summary>
	/// Shows a region directly: the label is the region index plus 1, and the flag is the config
	/// entry whose id is regionId followed by "Flag".
	/// </summary>
	public void SetRegionFlag(string regionId)
	{
		itemRegion.text = "R" + (RegionsHelper.RegionId2Index(regionId) + 1);
		RegionFlag flagInfo = RegionsHelper.FlagsConfig.items.Find((RegionFlag f) => f.id == regionId + "Flag");
		_flagLoader = new RegionFlagLoader(SetRegionFlag, flagInfo);
		itemRegionBG.shader = Shader.Find("Unlit/Transparent Colored");
		itemRegion.gameObject.SetActive(true);
		itemRegionBG.gameObject.SetActive(true);
		itemFlagFrame.gameObject.SetActive(true);
	}

	/// <summary>
	/// Stores the part as itemData, which ReciveReward and PlayAnimation read later.
	/// </summary>
	public void Init(MysteryBoxPartShopItem mysteryBoxPartShopItem, bool initImage, bool reuseImage)
	{
		if (mysteryBoxPartShopItem != null)
		{
			itemData = mysteryBoxPartShopItem;
			Init(mysteryBoxPartShopItem.RewardType, mysteryBoxPartShopItem.RewardId, mysteryBoxPartShopItem.RewardName, mysteryBoxPartShopItem.IsFeatured(), initImage, reuseImage);
		}
	}

	/// <summary>
	/// Widget visibility follows the reward type, and types not listed keep the current visibility.
	/// Unlike the shop item overload, weapon and pack here always show the flag frame.
	/// </summary>
	public void Init(RewardType rewardType, string rewardId, string rewardName, bool isFeatured, bool initImage, bool reuseImage)
	{
		switch (rewardType)
		{
		case RewardType.SC:
		case RewardType.HC:
		case RewardType.GC:
		case RewardType.CONSUMABLE:
		case RewardType.SUBSCRIPTION:
			itemPower.gameObject.SetActive(false);
			itemRegion.gameObject.SetActive(false);
			itemPowerIcon.gameObject.SetActive(false);
			itemSuitBG.gameObject.SetActive(false);
			itemRegionBG.gameObject.SetActive(false);
			itemFlagFrame.gameObject.SetActive(false);
			break;
		case RewardType.WEAPON:
		case RewardType.PACK:
			itemPower.gameObject.SetActive(true);
			itemRegion.gameObject.SetActive(true);
			itemPowerIcon.gameObject.SetActive(true);
			itemSuitBG.gameObject.SetActive(false);
			itemRegionBG.gameObject.SetActive(true);
			itemFlagFrame.gameObject.SetActive(true);
			break;
		case RewardType.SUIT:
			itemPower.gameObject.SetActive(false);
			itemRegion.gameObject.SetActive(false);
			itemPowerIcon.gameObject.SetActive(false);
			itemRegionBG.gameObject.SetActive(false);
			itemSuitBG.gameObject.SetActive(true);
			itemFlagFrame.gameObject.SetActive(false);
			break;
		}
		itemName.text = rewardName;
		if ((bool)GetComponent<UIPanel>() && destroyUIPanels)
		{
			UnityEngine.Object.Destroy(GetComponent<UIPanel>());
		}
		if (reuseImage)
		{
			shopItemImage.Reuse();
		}
		else if (initImage || shopItemImage.hasRenderTexture)
		{
			switch (rewardType)
			{
			case RewardType.SC:
			case RewardType.HC:
			case RewardType.GC:
			case RewardType.SUBSCRIPTION:
				// Currency and subscription images come from the reward type alone, with no shop
				// lookup.
				shopItemImage.Init(rewardType, 0.8f, false);
				break;
			case RewardType.CONSUMABLE:
			{
				ShopConfigItem shopConfigItem = MainSingleton.ShopData.ShopConfig.FindItemById(rewardId);
				if (shopConfigItem != null)
				{
					shopItemImage.Init(shopConfigItem);
				}
				ConsumableShopItem consumableShopItem = shopConfigItem as ConsumableShopItem;
				if (consumableShopItem != null)
				{
					itemPower.gameObject.SetActive(true);
					// Consumables show their count in the power label, e.g. count 3 shows "3X".
					itemPower.text = consumableShopItem.count + "X";
				}
				break;
			}
			case RewardType.WEAPON:
			{
				ShopConfigItem shopConfigItem = MainSingleton.ShopData.ShopConfig.FindItemById(rewardId);
				if (shopConfigItem != null)
				{
					WeaponShopItem weaponShopItem = shopConfigItem as WeaponShopItem;
					if (weaponShopItem != null)
					{
						shopItemImage.Init(weaponShopItem, false, false, false);
						PlayerWeaponData weaponById = Singleton<WeaponManager>.Instance.GetWeaponById(weaponShopItem.id);
						if (weaponById != null)
						{
							int i = weaponById.FirstRegionFromZero;
							int j = weaponById.LastRegionFromZero;
							itemRegion.text = "R" + ((i != j) ? (i + 1 + "-" + (j + 1)) : (i + 1).ToString());
							_flagLoader = new RegionFlagLoader(SetRegionFlag, weaponById.Flag);
						}
						else
						{
							itemRegion.text = string.Empty;
						}
						itemPower.text = weaponShopItem.formattedPower;
						itemRegionBG.shader = Shader.Find("Unlit/Transparent Colored");
						itemRegionBG.transform.localPosition = new Vector3(99.00238f, -153.7831f, itemRegionBG.transform.localPosition.z);
						itemRegionBG.transform.localScale = new Vector3(72f, 50.25f, 0f);
					}
				}
				break;
			}
			case RewardType.SUIT:
			{
				ShopConfigItem shopConfigItem = MainSingleton.ShopData.ShopConfig.FindItemById(rewardId);
				if (shopConfigItem != null)
				{
					SuitShopItem suitShopItem = shopConfigItem as SuitShopItem;
					if (suitShopItem != null)
					{
						shopItemImage.InitWithPlayerRoot(suitShopItem, false);
						_flagLoader = new RegionFlagLoader(SetSuitFlag, suitShopItem.SuitFlag);
						itemSuitBG.shader = Shader.Find("Unlit/Transparent Colored");
						itemSuitBG.transform.localPosition = new Vector3(87f, -175f, itemSuitBG.transform.localPosition.z);
						itemSuitBG.transform.localScale = new Vector3(97f, 94f, 0f);
					}
				}
				break;
			}
			}
		}
		// The featured flag picks the background, which TuneBackgroundAtlases then reads.
		commonBackground.gameObject.SetActive(!isFeatured);
		featuredBackground.gameObject.SetActive(isFeatured);
		TuneBackgroundAtlases();
		if (selectedBackground != null)
		{
			selectedBackground.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Tints the selected background with a fixed RGB colour and hides the other two; it does
	/// nothing when the tile has no selected background, and the atlas is not re-tuned.
	/// </summary>
	public void SelectBackground()
	{
		if (selectedBackground != null)
		{
			selectedBackground.gameObject.SetActive(true);
			selectedBackground.color = new Color(89f / 255f, 0.7176471f, 1f);
			commonBackground.gameObject.SetActive(false);
			featuredBackground.gameObject.SetActive(false);
		}
	}

	public void DisableBackground()
	{
		if (selectedBackground != null)
		{
			selectedBackground.gameObject.SetActive(true);
			// Dimmed state: gray halved in every channel, alpha included.
			selectedBackground.color = Color.gray / 2f;
			commonBackground.gameObject.SetActive(false);
			featuredBackground.gameObject.SetActive(false);
		}
	}

	public void YellowBackground()
	{
		if (selectedBackground != null)
		{
			selectedBackground.gameObject.SetActive(true);
			selectedBackground.color = new Color(1f, 200f / 255f, 0.3529412f);
			commonBackground.gameObject.SetActive(false);
			featuredBackground.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears only the received flag; itemData and widgets keep their contents.
	/// </summary>
	public void Reset()
	{
		_isRewardReceived = false;
	}

	public bool IsRewardReceived()
	{
		return _isRewardReceived && !_animationIsPlaying;
	}

	/// <summary>
	/// Needs itemData from the part Init. The analytics id prefers RewardId, then the reward type
	/// name, then the part id; SaveReward runs only on the first call after Reset.
	/// </summary>
	public void ReciveReward()
	{
		if (!_isRewardReceived)
		{
			_isRewardReceived = true;
			string text = itemData.id;
			if (!string.IsNullOrEmpty(itemData.RewardId))
			{
				text = itemData.RewardId;
			}
			else if (itemData.rewardType.HasValue)
			{
				text = itemData.rewardType.Value.ToString();
			}
			GameAnalytics.RecievedMysteryBoxReward(itemData.boxId, text, itemData.RewardAmount);
			RewardHelper.SaveReward(itemData);
		}
	}

	public void Animate()
	{
		// Flags are set before the coroutine starts, so IsRewardReceived turns false at once and a
		// stale allowance from a previous run cannot skip the hold.
		_animationIsPlaying = true;
		_allowToCompleteAnimation = false;
		StartCoroutine(PlayAnimation());
	}

	public bool IsAnimationApogeeReached()
	{
		LuckyWheelRewardAnimation luckyWheelRewardAnimation = Util.FindComponentUpwards<LuckyWheelRewardAnimation>(base.gameObject);
		return luckyWheelRewardAnimation.AnimationTime >= luckyWheelRewardAnimation.AnimationApogeeTime;
	}

	public void AllowToCompleteAnimation()
	{
		_allowToCompleteAnimation = true;
	}

	private IEnumerator PlayAnimation()
	{
		// Waits about 0.25 s of scaled time, checked at each end of frame, before touching the
		// controller.
		float delayTimeLeft = 0.25f;
		while (delayTimeLeft > 0f)
		{
			yield return new WaitForEndOfFrame();
			delayTimeLeft -= Time.deltaTime;
		}
		LuckyWheelRewardAnimation controller = Util.FindComponentUpwards<LuckyWheelRewardAnimation>(base.gameObject);
		// Without a controller, only the playing flag is cleared, so the reward can still count as
		// received.
		if ((bool)controller)
		{
			controller.enabled = true;
			controller.AnimationTimeScale = 1f;
			controller.AnimationTime = 0f;
			controller.BulletsAreVisible = itemData.RewardType == RewardType.WEAPON || itemData.RewardType == RewardType.SUIT;
			MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_STORE_MYSTERY_BOX_REWARD_BEGIN);
			bool needToPlayEndSound = true;
			// Before the apogee (1.5 by default), time always advances; after it, only once
			// AllowToCompleteAnimation is called, so the reveal holds at the apogee. Each step is
			// real delta capped at 0.1, e.g. a 0.5 s hitch advances 0.1. The end sound plays on
			// the first frame where the apogee is reached and completion is allowed.
			while (controller.AnimationTime <= controller.AnimationDuration)
			{
				yield return new WaitForEndOfFrame();
				if (IsAnimationApogeeReached() && _allowToCompleteAnimation && needToPlayEndSound)
				{
					MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_STORE_MYSTERY_BOX_REWARD_END);
					needToPlayEndSound = false;
				}
				if (!IsAnimationApogeeReached() || (IsAnimationApogeeReached() && _allowToCompleteAnimation))
				{
					controller.AnimationTime += Mathf.Min(TimeManager.RealtimeDelta, 0.1f);
				}
			}
			yield return new WaitForEndOfFrame();
			controller.AnimationTime += TimeManager.RealtimeDelta;
			// Time goes back to 0 so the controller's next Update poses everything at the start of
			// the curves, and it is disabled one frame later.
			controller.AnimationTime = 0f;
			yield return new WaitForEndOfFrame();
			controller.enabled = false;
		}
		_animationIsPlaying = false;
	}
}
