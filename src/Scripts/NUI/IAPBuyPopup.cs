/*
 * Shows a wait popup while an in-app purchase is in progress. Open(item) first asks the
 * IAPProcessor singleton to start the purchase, and opens the popup only if that call succeeds;
 * Init then stores the item. While the popup is active it listens to the processor's four
 * transaction events. Each handler acts only when the event's product id matches the stored item:
 * it logs the outcome, tells the item where needed and closes. On a mismatch it only logs a
 * warning. OnDeactivate removes the same handlers, so a closed popup stops reacting to later
 * transactions.
 */
using Zenmetor.Localization;
using UnityEngine;

public class IAPBuyPopup : PleaseWaitPopup
{
    private IAPShopItem _item;

    /// <summary>
    /// Private, so a popup only opens through the overload that has already started a purchase.
    /// </summary>
    private static IAPBuyPopup Open()
    {
        return NUIWindow.Open<IAPBuyPopup>(null);
    }

    public static IAPBuyPopup Open(IAPShopItem item)
    {
        IAPProcessor iapProcessor = SingletonSpawningMonoBehaviour<IAPProcessor>.Instance;
        // When BuyIAP reports failure, no popup opens and the caller gets null.
        bool success = iapProcessor.BuyIAP(item);
        if (success)
        {
            // Init is chained onto the opened window, so the caller gets a popup that already has
            // its item.
            return IAPBuyPopup.Open().Init(item);
        }
        return null;
    }

    public IAPBuyPopup Init(IAPShopItem item)
    {
        _item = item;
        return this;
    }

    protected override void OnActivate()
    {
        // Each subscription here is paired with a removal in OnDeactivate; adding an event on one
        // side only would leave a handler attached after the popup closes.
        SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.onTransactionCompleted += OnTransactionCompleted;
        SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.onTransactionFailed += OnTransactionFailed;
        SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.onTransactionCanceled += OnTransactionCancelled;
        SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.onTransactionDeferred += OnTransactionDeferred;
        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.onTransactionCompleted -= OnTransactionCompleted;
        SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.onTransactionFailed -= OnTransactionFailed;
        SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.onTransactionCanceled -= OnTransactionCancelled;
        SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.onTransactionDeferred -= OnTransactionDeferred;
    }

    private void OnTransactionCompleted(string productId)
    {
        // The events fire for any product, so only the one this popup is waiting for is handled.
        if (productId == _item.productId)
        {
            DLog.Log("Successfully bought" + _item.productId);
            // On completion the popup only closes; unlike the other outcomes, the item is not
            // notified here.
            Close();
        }
        else
        {
            DLog.LogWarning("Useless callback for " + productId);
        }
    }

    private void OnTransactionDeferred(string productId)
    {
        if (_item.productId == productId)
        {
            DLog.Log("Transaction was deferred " + _item.productId);
            // A deferred purchase shows a notice, notifies the item and closes, so the player is
            // not left waiting on the popup.
            MainSingleton.NUI.ShowIAPDeferredPopup();
            _item.OnTransactionDeferred();

            Close();
        }
        else
        {
            DLog.LogWarning("Useless callback for " + productId);
        }
    }

    private void OnTransactionCancelled(string productId)
    {
        if (_item.productId == productId)
        {
            DLog.Log("Transaction was cancelled for " + _item.productId);
            MainSingleton.NUI.ShowIAPCanceledPopup();
            _item.OnPurchaseCanceled();


            Close();
        }
        else
        {
            DLog.LogWarning("Useless callback for " + _item.NameID);
        }
    }

    /// <summary>
    /// The error code is only written to the log; the item gets the same OnPurchaseFailed call for
    /// every code.
    /// </summary>
    private void OnTransactionFailed(string productId, long errorCode)
    {
        if (_item.productId == productId)
        {
            DLog.Log("Transaction was failed to purchase, error code: " + errorCode.ToString() + ".." + _item.productId);
            _item.OnPurchaseFailed();
            Close();
        }
        else
        {
            DLog.LogWarning("Useless callback for " + _item.NameID + "while we need " + _item.productId);
        }
    }
}
