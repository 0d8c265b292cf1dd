/*
 * Warns before a heroic battle by listing recommended equipment as a row of shop plates. The
 * player can then go to the shop or start the fight anyway. Init must run after Awake and receives
 * the buffs and the callback that the battle button runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroicRecommendationsPopup : NUIPopup
{
	private const float SLOTS_GAP = 400f;

	private List<PackShopItemContentPlate> _slots = new List<PackShopItemContentPlate>();

	private UISimpleButton _closeButton;

	private UISimpleButton _shopButton;

	private UISimpleButton _battleButton;

	private UILabel _mainTitle;

	private UILabel _mainText;

	private System.Action _startCombat;

	private List<BuffData> _buffsList;

	private GameObject plateTemplate;

	private Transform _listItems;

	public static HeroicRecommendationsPopup Open()
	{
		return NUIWindow.Open<HeroicRecommendationsPopup>();
	}

	private void Awake()
	{
		// The plate prefab is loaded once; if it is missing, Init places no plates.
		plateTemplate = Resources.Load("Plates/PackShopItemContentPlate") as GameObject;
		closeOnTapOutsideOfWindow = false;
		GetComponent(out _closeButton, "CloseButton");
		_closeButton.onClick = delegate
		{
			Close();
		};
		GetComponent(out _mainTitle, "FrontTitle/Title1");
		GetComponent(out _mainText, "FrontText/Label2");
		GetComponent(out _listItems, "Draggable/List");
		GetComponent(out _shopButton, "ButtonStore");
		_shopButton.onClick = delegate
		{
			Close();
			// The first buff's equipment id leads to a suit piece, and that piece's outfitId leads
			// to the whole outfit the shop opens on. This needs at least one buff.
			SuitShopItem suitShopItem = (SuitShopItem)MainSingleton.ShopData.ShopConfig.FindItemById(_buffsList[0].OwnedEquipmentID);
			suitShopItem = (SuitShopItem)MainSingleton.ShopData.ShopConfig.FindItemById(suitShopItem.outfitId);
			MainSingleton.NUI.OpenShopScreen(suitShopItem, MainSingleton.NUI.OpenShopScreenSuits);
			((ShopScreen)MainSingleton.NUI.screen).SetBackButtonAction(delegate
			{
				MapFlowScript.GoToView(MapFlowScript.TypeView.Map);
			});
		};
		GetComponent(out _battleButton, "ButtonBattle");
		_battleButton.onClick = delegate
		{
			Close();
			_startCombat();
		};
	}

	public void Init(List<BuffData> buffsList, System.Action startCombat)
	{
		Debug.LogWarning(buffsList.Count);
		_startCombat = startCombat;
		_buffsList = buffsList;
		_mainTitle.text = Zenmetor.Localization.Strings.GetString("Warning!");
		_mainText.text = Zenmetor.Localization.Strings.GetString("We recommend to buy:");
		for (int i = 0; i < buffsList.Count; i++)
		{
			if (!(plateTemplate == null))
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(plateTemplate) as GameObject;
				_slots.Add(gameObject.GetComponent<PackShopItemContentPlate>());
				_slots[i].transform.parent = _listItems.transform;
				// Plates are centred on x = 0 and spaced 400 apart; with three buffs, i = 0, 1, 2
				// give x = -400, 0 and 400.
				_slots[i].transform.localPosition = ((float)i - ((float)buffsList.Count - 1f) / 2f) * Vector3.right * 400f;
				_slots[i].transform.localScale = Vector3.one;
				CommonShopItem item = (CommonShopItem)MainSingleton.ShopData.ShopConfig.FindItemById(buffsList[i].OwnedEquipmentID);
				_slots[i].Init(item, i);
				// Each plate's own UIPanel is destroyed once the plate is placed.
				UnityEngine.Object.Destroy(_slots[i].GetComponent<UIPanel>());
			}
		}
	}
}
