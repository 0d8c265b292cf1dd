/*
 * Fills one reward slot of the heroic popup in one of three ways: from a shop item id, from a
 * suit, or from a mission step. A suit spreads its pieces over the head view and three child item
 * views. A mission step's look depends on the player's progress. Slots with a preset defaultItem
 * or defaultSuit set themselves up in Start and again on each later enable. A static counter per
 * reward id numbers repeated mystery box rewards, and two shared shaders switch item images
 * between colour and greyscale.
 */
using System.Collections.Generic;
using Zenmetor.AssetBundles;
using Zenmetor.Localization;
using UnityEngine;

public class HeroicPopupSlot : NUIElement
{
	/// <summary>
	/// Counts, per reward id, how many slots have shown that reward since the last ResetCounters.
	/// Reset before rebuilding a list so numbering starts at 0 again.
	/// </summary>
	private static Dictionary<string, int> counters = new Dictionary<string, int>();

	public bool destroyUIPanels = true;

	private UISprite[] _platesWithTail = new UISprite[2];

	public string defaultItem;

	public string defaultFlag;

	public string defaultSuit;

	private bool _slotCreated;

	private UISprite _plate;

	private UISprite _plateSelection;

	private UISprite _check;

	private UISprite _dices;

	private UITexture _itemTexture;

	private UITexture _glowTexture;

	private UISimpleButton _button;

	private MysteryBoxItem _mysteryBoxItem;

	private static Shader _oldShader;

	private static Shader _newShader;

	public static void ResetCounters()
	{
		counters.Clear();
	}

	private void Awake()
	{
		_slotCreated = false;
		GetComponent(out _plate, "Back");
		GetComponent(out _plateSelection, "BackSelection");
		GetComponent(out _platesWithTail[0], "BackWithTail");
		GetComponent(out _platesWithTail[1], "BackWithTailFlipped");
		GetComponent(out _check, "Check");
		GetComponent(out _dices, "Dices");
		GetComponent(out _mysteryBoxItem, "MysteryBoxItem");
		GetComponent(out _itemTexture, "MysteryBoxItem/Local/Panel2/ShopItemImage/Image");
		GetComponent(out _glowTexture, "Glow");
		GetComponent(out _button, "ButtonDetails");
		CreateAtlasesAndShaders();
	}

	private void Start()
	{
		_slotCreated = true;
		EnableSlot();
	}

	/// <summary>
	/// Does nothing until Start has run. Unity calls OnEnable before Start, so the first enable is
	/// skipped and Start does the setup; later enables rebuild from the defaults.
	/// </summary>
	private void EnableSlot()
	{
		if (_slotCreated)
		{
			if (!string.IsNullOrEmpty(defaultItem))
			{
				Init(defaultItem, defaultFlag);
			}
			if (!string.IsNullOrEmpty(defaultSuit))
			{
				InitWithSuit(defaultSuit, defaultFlag);
			}
		}
	}

	private void OnEnable()
	{
		// When destroyUIPanels is set, child UIPanels are removed before setup.
		if (destroyUIPanels)
		{
			UIPanel[] componentsInChildren = GetComponentsInChildren<UIPanel>();
			foreach (UIPanel obj in componentsInChildren)
			{
				GameObject.Destroy(obj);
			}
		}
		EnableSlot();
	}

	public static void CreateAtlasesAndShaders()
	{
		// The shaders are static, looked up once and shared by every slot.
		if (_oldShader == null || _newShader == null)
		{
			_oldShader = Shader.Find("Unlit/Transparent Colored");
			_newShader = Shader.Find("DD2/UIGreyscale");
		}
	}

	public void InitWithSuit(string suitId, string regionID)
	{
		List<SuitShopItem> list = new List<SuitShopItem>();
		List<SuitShopItem> itemsByType = MainSingleton.ShopData.ShopConfig.GetItemsByType<SuitShopItem>();
		foreach (SuitShopItem suitShopItem in itemsByType)
		{
			// Takes the pieces of the given outfit other than the outfit item itself. The head
			// goes to the main item view through Init, and the rest fill MysteryBoxItem1 to
			// MysteryBoxItem3 in list order.
			if (suitShopItem.pieceType != SuitPieceType.OUTFIT && suitShopItem.outfitId == suitId)
			{
				if (suitShopItem.pieceType == SuitPieceType.HEAD)
				{
					Init(suitShopItem.id, regionID);
				}
				else
				{
					list.Add(suitShopItem);
				}
			}
		}
		MysteryBoxItem[] array = new MysteryBoxItem[3];
		GetComponent(out array[0], "MysteryBoxItem1");
		GetComponent(out array[1], "MysteryBoxItem2");
		GetComponent(out array[2], "MysteryBoxItem3");
		for (int j = 0; j < list.Count; j++)
		{
			array[j].Init(list[j], true, false);
		}
	}

	public void Init(string itemId, string regionID)
	{
		CommonShopItem item = MainSingleton.ShopData.ShopConfig.FindItemById(itemId) as CommonShopItem;
		_mysteryBoxItem.Init(item, true, false);
		_mysteryBoxItem.SetRegionFlag(regionID);
		_button.gameObject.SetActive(true);
		// The details button closes the heroic popup and opens the suit shop focused on this item.
		// Its back action returns to the map and reopens the heroic popup.
		_button.onClick = delegate
		{
			NUI nui = MainSingleton.NUI;
			HeroicPopup component = Util.FindChildWithComponent<HeroicPopup>(nui).GetComponent<HeroicPopup>();
			component.Close();
			nui.OpenShopScreenSuits();
			((ShopScreen)nui.screen).FocusOnItem(item);
			((ShopScreen)nui.screen).SetBackButtonAction(delegate
			{
				MapFlowScript.GoToView(MapFlowScript.TypeView.Map);
				HeroicPopup.Open();
			});
		};
		// Item-only slots show none of the plates, marks or glow used by mission slots.
		_dices.gameObject.SetActive(false);
		_plate.gameObject.SetActive(false);
		_platesWithTail[1].gameObject.SetActive(false);
		_platesWithTail[0].gameObject.SetActive(false);
		_plateSelection.gameObject.SetActive(false);
		_glowTexture.gameObject.SetActive(false);
		_check.gameObject.SetActive(false);
	}

	public void Init(int i, MissionData missionData, HeroicEventData eventData, HeroicEventProgressionInformation info)
	{
		MysteryBoxShopItem mysteryBoxShopItem = MainSingleton.ShopData.ShopConfig.FindItemById(missionData.RewardItemId) as MysteryBoxShopItem;
		if (mysteryBoxShopItem != null)
		{
			// The first slot with a given reward gets 0 and later ones get 1, 2 and so on, so
			// three missions sharing a reward show 0, 1 and 2. Rewards that are not mystery boxes
			// are not counted and pass 0.
			if (counters.ContainsKey(missionData.RewardItemId))
			{
				counters[missionData.RewardItemId]++;
			}
			else
			{
				counters.Add(missionData.RewardItemId, 0);
			}
		}
		_mysteryBoxItem.Init(missionData, mysteryBoxShopItem != null ? counters[missionData.RewardItemId] : 0, true);
		int progress = info.progress;
		// Steps before progress are done, the step equal to progress is current, and later steps
		// are still ahead. For example, progress 2 selects step 2 and greys out steps 0 and 1.
		if (i == progress)
		{
			_mysteryBoxItem.SelectBackground();
		}
		if (i < progress)
		{
			_mysteryBoxItem.DisableBackground();
		}
		SetShader(_itemTexture, progress > i);
		// Only a mystery box reward not yet earned gets a details button into the shop. Otherwise
		// the handler is cleared, so a reused slot keeps no old action.
		_button.gameObject.SetActive(mysteryBoxShopItem != null && progress <= i);
		if (mysteryBoxShopItem != null && progress <= i)
		{
			_button.onClick = delegate
			{
				NUI nUI = MainSingleton.NUI;
				HeroicPopup component = Util.FindChildWithComponent<HeroicPopup>(nUI).GetComponent<HeroicPopup>();
				component.Close();
				nUI.OpenShopScreen(mysteryBoxShopItem, delegate
				{
					nUI.OpenShopScreenMysteryBoxes();
				});
				((ShopScreen)nUI.screen).SetBackButtonAction(delegate
				{
					MapFlowScript.GoToView(MapFlowScript.TypeView.Map);
					HeroicPopup.Open();
				});
			};
		}
		else
		{
			_button.onClick = null;
		}
		_dices.gameObject.SetActive(mysteryBoxShopItem != null);
		_plate.color = ((progress > i) ? Util.ColorFromHex("#84ff00") : Util.ColorFromHex("#18b0ff"));
		_platesWithTail[0].color = _plate.color;
		_platesWithTail[1].color = _plate.color;
		_plateSelection.color = _plate.color;
		// The first step uses the flipped tailed plate, the last step the tailed plate, and every
		// other step the plain plate.
		_plate.gameObject.SetActive((i != 0 && i != -1 && i != eventData.MissionsList.Length - 1) ? true : false);
		_platesWithTail[1].gameObject.SetActive(i == 0);
		_platesWithTail[0].gameObject.SetActive(i == eventData.MissionsList.Length - 1);
		_plateSelection.gameObject.SetActive(progress == i);
		_glowTexture.gameObject.SetActive(progress == i);
		// Depth is -(i + 1), so step 0 gets -1 and step 2 gets -3. NGUI draws lower depth behind,
		// which puts each later plate under the one before it.
		_platesWithTail[0].depth = -1 * (i + 1);
		_platesWithTail[1].depth = -1 * (i + 1);
		_plate.depth = -1 * (i + 1);
		_check.gameObject.SetActive(progress > i);
	}

	private void SetShader(UITexture texture, bool greyscale)
	{
		// The shader changes only while the texture's object is active; completed steps use
		// greyscale.
		if (((Component)texture).gameObject.activeSelf)
		{
			texture.shader = (greyscale ? _newShader : _oldShader);
		}
	}
}
