/*
 * Shows how much energy the player would have after buying the energy in-app product, and offers a
 * buy button for it. Start looks up the product in the shop config, then computes the energy it
 * grants and wires the button. Update polls the player's energy each frame and redraws when it
 * changes. Purchases go through static methods. When no products are validated yet, a static flag
 * lets only one validation request be made, and the purchase runs once validation reports back.
 */
using UnityEngine;

public class ExtraEnergyBlock : MonoBehaviour
{
	private DiscreteProgressBar _energyBar;

	private UILabel _energyItemLabel;

	private UILabel _energyTotalLabel;

	private UILabel _energyMaxLabel;

	private UIMainButton _buyButton;

	private int _itemEnergy;

	private int _sumEnergy;

	private int _maxEnergy;

	private static bool _iapValidationLocked = false;

	private void Awake()
	{
		Util.GetComponent(this, ref _energyBar, "InfoBlock/EnergyBar");
		Util.GetComponent(this, ref _energyItemLabel, "InfoBlock/EnergyLabel");
		Util.GetComponent(this, ref _energyTotalLabel, "InfoBlock/FullEnergyLabel");
		Util.GetComponent(this, ref _energyMaxLabel, "InfoBlock/MaxEnergyLabel");
		Util.GetComponent(this, ref _buyButton, "Button");
	}

	private void Start()
	{
		_sumEnergy = MainSingleton.PlayerData.EnergySum;
		_maxEnergy = PlayerHelper.EnergyMax;
		// If the product is missing or is not an IAPShopItem, the button is never wired and
		// Refresh is never called, so the labels keep their prefab contents.
		ShopConfigItem shopConfigItem = MainSingleton.ShopData.ShopConfig.FindItemById(PlayerHelper.Config.EnergyIAPProductId);
		if (shopConfigItem != null)
		{
			IAPShopItem iAPShopItem = shopConfigItem as IAPShopItem;
			if (iAPShopItem != null)
			{
				// For example, a consumable count of 10 and a RewardAmount of 2 give 20 energy.
				_itemEnergy = (iAPShopItem.CommonShopItem as ConsumableShopItem).count * iAPShopItem.RewardAmount;
				_buyButton.SetText(iAPShopItem.GetPriceAsString(), string.Empty);
				_buyButton.onClick = Purchase;
				Refresh();
			}
		}
	}

	private void Update()
	{
		if (_sumEnergy != MainSingleton.PlayerData.EnergySum)
		{
			_sumEnergy = MainSingleton.PlayerData.EnergySum;
			Refresh();
		}
	}

	private void Refresh()
	{
		_energyItemLabel.text = _itemEnergy.ToString();
		_energyMaxLabel.text = "/" + _maxEnergy;
		_energyTotalLabel.text = (_sumEnergy + _itemEnergy).ToString();
		// The bar shows the total after purchase and is clamped at full. For example, 30 current
		// plus 20 purchased against a maximum of 40 gives 1.25, which is clamped to 1.
		_energyBar.progressValue = Mathf.Clamp01((float)(_sumEnergy + _itemEnergy) / (float)_maxEnergy);
	}

	private static void Purchase()
	{
		if (SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.GetValidatedProductsCount() == 0)
		{
			// The flag is static and shared by every instance, so repeated clicks subscribe the
			// callback and request products only once until validation arrives.
			if (!_iapValidationLocked)
			{
				_iapValidationLocked = true;
				SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.onProductValidated += OnIAPProductValidated;
				SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.AskForProducts();
			}
		}
		else
		{
			OnPurchase();
		}
	}

	private static void OnIAPProductValidated()
	{
		_iapValidationLocked = false;
		// The callback unsubscribes itself before purchasing, so one validation leads to one
		// purchase.
		SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.onProductValidated -= OnIAPProductValidated;
		OnPurchase();
	}

	private static void OnPurchase()
	{
		// The item is looked up again here because these static methods cannot read instance
		// state.
		IAPShopItem iAPShopItem = MainSingleton.ShopData.ShopConfig.FindItemById(PlayerHelper.Config.EnergyIAPProductId) as IAPShopItem;
		if (iAPShopItem != null)
		{
			iAPShopItem.Purchase();
		}
	}

	public void HideButton()
	{
		_buyButton.gameObject.SetActive(false);
	}
}
