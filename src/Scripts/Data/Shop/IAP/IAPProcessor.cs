using System;
using System.Collections.Generic;
using Zenmetor.IAP;
using Zenmetor.Plugins.AInAppPurchase;

// The game's side of in-app purchases: asks the store (through AIAP_Wrapper) for the IAP items' products, starts one
// purchase at a time and, when the store answers, delivers the item (paid) or ends the purchase (failed, cancelled,
// deferred). An item is delivered only on the store's receipt and, while ZenmetorOnHandler.ValidateIAPs is on, only
// after the game server has answered that the receipt is valid for the product.
public class IAPProcessor : SingletonSpawningMonoBehaviour<IAPProcessor>
{
	private static bool _transactionStarted;

	private Dictionary<string, IIAPProduct> _receivedProducts;
	private bool _waitingForProducts;

	public event Action onProductValidated = delegate { };
	public event Action<string> onTransactionCompleted = delegate { };
	public event Action<string, long> onTransactionFailed = delegate { };
	public event Action<string> onTransactionCanceled = delegate { };
	public event Action<string> onTransactionDeferred = delegate { };

	public static bool IsTransactionStarted()
	{
		return _transactionStarted;
	}

	protected override void Initialize()
	{
		_transactionStarted = false;
		_receivedProducts = IAPBase._validatedProducts;
	}

	public void StartProcessing()
	{
		AIAP_Wrapper.Init();
		AIAP_Wrapper.Instance.QueryOwnedItems();
	}

	public void AskForProducts()
	{
		AIAP_Wrapper.Init();
		List<string> skus = new List<string>();
		foreach (IAPShopItem item in MainSingleton.ShopData.ShopConfig.GetItemsByType<IAPShopItem>())
		{
			if (!string.IsNullOrEmpty(item._productId) && !skus.Contains(item.productId))
			{
				skus.Add(item.productId);
			}
		}
		_waitingForProducts = true;
		AIAP_Wrapper.Instance.QueryStoreItems(skus);
	}

	// The store wrapper replaces the validated products when the store answers.
	private void Update()
	{
		if (_waitingForProducts && _receivedProducts != IAPBase._validatedProducts)
		{
			_waitingForProducts = false;
			_receivedProducts = IAPBase._validatedProducts;
			foreach (IAPShopItem item in MainSingleton.ShopData.ShopConfig.GetItemsByType<IAPShopItem>())
			{
				item.RefreshState();
			}
			onProductValidated();
		}
	}

	public int GetValidatedProductsCount()
	{
		return IAPBase._validatedProducts.Count;
	}

	public bool IsProductValidated(string productId)
	{
		return GetValidatedProduct(productId) != null;
	}

	public IIAPProduct GetValidatedProduct(string productId)
	{
		IIAPProduct product;
		return productId != null && IAPBase._validatedProducts.TryGetValue(productId, out product) ? product : null;
	}

	public IAPShopItem GetIAPItemByProductID(string productId)
	{
		if (string.IsNullOrEmpty(productId))
		{
			return null;
		}
		foreach (IAPShopItem item in MainSingleton.ShopData.ShopConfig.GetItemsByType<IAPShopItem>())
		{
			if (!string.IsNullOrEmpty(item._productId) && item.productId == productId.ToLower())
			{
				return item;
			}
		}
		return null;
	}

	public bool BuyIAP(IAPShopItem item)
	{
		if (_transactionStarted || item == null || string.IsNullOrEmpty(item._productId))
		{
			return false;
		}
		_transactionStarted = true;
		AIAP_Wrapper.Init();
		AIAP_Wrapper.Instance.RequestPurchase(item.productId, item.RewardType == RewardType.SUBSCRIPTION ? ItemType.Subscription : ItemType.Managed);
		return true;
	}

	public void OnTransactionCompleted(string productId, int quantity, string transactionId, string receipt)
	{
		DeliverWhenValid(productId, transactionId, receipt, delegate { DeliverTransaction(productId, quantity, transactionId); });
	}

	private void DeliverTransaction(string productId, int quantity, string transactionId)
	{
		_transactionStarted = false;
		IAPShopItem item = GetIAPItemByProductID(productId);
		if (item != null)
		{
			MainSingleton.PlayerData.LastIAPTransactionID = transactionId;
			GameStatisticAnalytics.TotalMoneySpendInUSCent += item.realUSCentPrice;
			GameStatisticAnalytics.TotalIAPAmountBought += quantity;
			item.Deliver();
			GameAnalytics.IAPCompleted(item, transactionId);
			StorageManagerCached.Flush();
		}
		AIAP_Wrapper.Instance.ConfirmCurrentIapRecipt(productId);
		onTransactionCompleted(productId);
	}

	public void OnSubscriptionCompleted(string productId, int quantity, string transactionId, string receipt)
	{
		DeliverWhenValid(productId, transactionId, receipt, delegate { DeliverSubscription(productId, transactionId); });
	}

	private void DeliverSubscription(string productId, string transactionId)
	{
		_transactionStarted = false;
		IAPShopItem item = GetIAPItemByProductID(productId);
		if (item != null)
		{
			MainSingleton.PlayerData.LastIAPTransactionID = transactionId;
			GameStatisticAnalytics.TotalMoneySpendInUSCent += item.realUSCentPrice;
			item.Deliver();
			item.OnSubscriptionCompleted();
			GameAnalytics.IAPCompleted(item, transactionId);
			StorageManagerCached.Flush();
		}
		AIAP_Wrapper.Instance.ConfirmCurrentIapRecipt(productId);
		onTransactionCompleted(productId);
	}

	// Delivers at once while ZenmetorOnHandler.ValidateIAPs is off. Else the purchase stays started until the game server
	// answers; a refused receipt ends it at the store, one that could not be validated stays with the store (it comes
	// again), and either way the purchase fails, nothing given.
	private void DeliverWhenValid(string productId, string transactionId, string receipt, Action deliver)
	{
		if (!ZenmetorOnHandler.ValidateIAPs)
		{
			deliver();
			return;
		}
		ZenmetorOnHandler.IAPValidationLogger.I.Info(() => "Validating " + productId + " (" + transactionId + ")");
		GameAnalytics.IAPValidationStarted(productId, transactionId);
		ValidateIAPAction action = new ValidateIAPAction(productId, receipt);
		action.OnFinish += delegate
		{
			if (action.Valid)
			{
				ZenmetorOnHandler.IAPValidationLogger.I.Info(() => productId + " valid");
				GameAnalytics.IAPValidationSuccessful(productId, transactionId);
				deliver();
				GameAnalytics.IAPValidationSaveCompleted(productId, transactionId);
				return;
			}
			ZenmetorOnActionResult result = action.Result;
			ZenmetorOnHandler.IAPValidationLogger.I.Info(() => productId + " not validated: " + result.description);
			if (result.errorType == ZenmetorOnActionResult.ErrorType.NotConnected || result.errorType == ZenmetorOnActionResult.ErrorType.Timeout)
			{
				GameAnalytics.IAPValidationUnknownState(productId, transactionId, result.errorType.ToString(), result.description, 1);
			}
			else
			{
				GameAnalytics.IAPValidationFailed(productId, transactionId, result.errorType.ToString(), result.description);
				AIAP_Wrapper.Instance.ConfirmCurrentIapRecipt(productId);
			}
			OnTransactionFailed(productId, result.description, (int)result.errorType);
		};
		ZenmetorOnHandler.Queue.StartUniqueAction(action);
	}

	public void OnTransactionFailed(string productId, string error, int errorCode)
	{
		_transactionStarted = false;
		IAPShopItem item = GetIAPItemByProductID(productId);
		if (item != null)
		{
			GameAnalytics.IAPFailed(item, errorCode.ToString());
		}
		onTransactionFailed(productId, errorCode);
	}

	public void OnTransactionCancelled(string productId)
	{
		_transactionStarted = false;
		IAPShopItem item = GetIAPItemByProductID(productId);
		if (item != null)
		{
			GameAnalytics.IAPPurchasedCancelled(item);
		}
		onTransactionCanceled(productId);
	}

	public void OnTransactionDeferred(string productId)
	{
		_transactionStarted = false;
		IAPShopItem item = GetIAPItemByProductID(productId);
		if (item != null)
		{
			GameAnalytics.IAPPurchasedDeferred(item);
		}
		onTransactionDeferred(productId);
	}
}
