/*
 * Translates a requested map-flow view type into the matching shop or upgrade screen, handing each
 * screen a back callback that returns either to the mission brief or to the map.
 */
using System;
using UnityEngine;

using Zenmetor.Localization;

public class StoreView : BaseView
{
	void Awake()
	{
		MainSingleton.ShopData.UnlockStoreGroups();
	}

	public override void EnableView(bool enable, MapFlowScript.TypeView type, object param)
	{
		if(enable)
		{
			switch(type)
			{
			case MapFlowScript.TypeView.Store:
				MainSingleton.NUI.OpenHomeScreen();
                // With a null screen, the region-unlocked and skirmish dialogs in the popup chain
                // are skipped and the rest are tried.
                AnnoyingPopupsHelper.TryShowDialog(null);
				break;
			case MapFlowScript.TypeView.UpgradeCurrentWeaponFromBrief:
				MainSingleton.NUI.OpenUpgradeScreenForCurrentWeapon(this.OnBackToBrief);
				break;
			case MapFlowScript.TypeView.UpgradeCurrentWeaponFromMap:
				MainSingleton.NUI.OpenUpgradeScreenForCurrentWeapon(this.OnBackToMap);
				break;
			case MapFlowScript.TypeView.Items:
				MainSingleton.NUI.OpenShopScreenItems();
				break;
			case MapFlowScript.TypeView.Weapons:
				MainSingleton.NUI.OpenShopScreenWeapons();
				break;
			case MapFlowScript.TypeView.RiflesFromBrief:
			case MapFlowScript.TypeView.MachunegunsFromBrief:
			case MapFlowScript.TypeView.BazookasFromBrief:
			case MapFlowScript.TypeView.SpecopsFromBrief:
				// The offset from the first FromBrief weapon value is halved to index WeaponTypes,
				// so the four cases land on indices 0 to 3 only when their enum values sit two
				// apart; an offset of 4 gives index 2.
				MainSingleton.NUI.OpenShopScreenForWeaponType(PlayerHelper.Config.WeaponTypes[((int)type - (int)MapFlowScript.TypeView.RiflesFromBrief)/2], this.OnBackToBrief, param);
				break;
			case MapFlowScript.TypeView.PacksFromBrief:
				MainSingleton.NUI.OpenShopScreenPacksAndSelectPack(this.OnBackToBrief, param);
				break;
			case MapFlowScript.TypeView.RiflesFromMap:
			case MapFlowScript.TypeView.MachunegunsFromMap:
			case MapFlowScript.TypeView.BazookasFromMap:
			case MapFlowScript.TypeView.SpecopsFromMap:
				MainSingleton.NUI.OpenShopScreenForWeaponType(PlayerHelper.Config.WeaponTypes[((int)type - (int)MapFlowScript.TypeView.RiflesFromMap)/2], this.OnBackToMap, param);
				break;
			case MapFlowScript.TypeView.PacksFromMap:
				MainSingleton.NUI.OpenShopScreenPacksAndSelectPack(this.OnBackToMap, param);
				break;
			}
		}
		else
		{
			MainSingleton.NUI.CloseCurrentScreen();
		}
	}


	public void OnBackToBrief()
	{
		BriefView briefView = (BriefView)UnityEngine.Object.FindObjectOfType(typeof(BriefView));
		// This needs a BriefView in the loaded scene; when the brief does not need opening, the
		// back action falls through to the map.
		if (briefView.IsNeedOpen())
		{	
			briefView.Init(null);
			MapFlowScript.GoToView(MapFlowScript.TypeView.Brief);
		}
		else
		{
			this.OnBackToMap();
		}
	}
	
	public void OnBackToMap()
	{		
		MapFlowScript.GoToView(MapFlowScript.TypeView.Map);
	}
}
