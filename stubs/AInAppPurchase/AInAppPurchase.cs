// Part of the stand-in for the in-house in-app purchase plugin Zenmetor.Plugins.AInAppPurchase, written from the game's callers.
// There is no store here: it knows no products, owns nothing and answers every purchase request as failed, on a
// later frame as the real plugin's callbacks come. Only a test may make a purchase pay, by TestDeliverReceipt.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.Plugins.AInAppPurchase
{
    public static class AInAppPurchase
    {
        static readonly Queue<Action> s_answers = new Queue<Action>();
        static GameObject s_receiver;

        public static event EventHandler<ReceiptReceivedEventArgs> ReceiptReceived;
        public static event EventHandler<ReceiptReceivedEventArgs> PurchaseFailed;
        public static event EventHandler<ReceiptReceivedEventArgs> PurchaseCancelled;
        public static event EventHandler<PurchasePendingEventArgs> PurchasePending;
        public static event EventHandler<StoreItemsReceivedEventArgs> StoreItemsReceived;

        public static StoreUser User { get; } = new StoreUser { UserId = "local-user" };

        public static void Init()
        {
            if (s_receiver == null)
            {
                s_receiver = new GameObject("AInAppPurchase");
                s_receiver.AddComponent<AInAppPurchaseReceiver>();
                UnityEngine.Object.DontDestroyOnLoad(s_receiver);
            }
        }

        public static void QueryStoreItems(IList<string> skus)
        {
            List<string> requested = new List<string>(skus);
            Answer(() => Raise(StoreItemsReceived, new StoreItemsReceivedEventArgs { Status = ResponseStatus.Success, Items = new List<ItemDescription>(), RequestedSkus = requested }));
        }

        public static void QueryOwnedItems()
        {
        }

        public static void RequestPurchase(string sku, ItemType type, string developerPayload)
        {
            Answer(() => Raise(PurchaseFailed, new ReceiptReceivedEventArgs { Sku = sku, ResponseOrigin = ResponseOrigin.Purchase }));
        }

        // For tests only: the store answers that sku was paid, with a receipt, on the next frame.
        public static Receipt TestDeliverReceipt(string sku, ItemType type)
        {
            Receipt receipt = new Receipt { Sku = sku, Type = type, Data = "{\"sku\":\"" + sku + "\"}", Token = Guid.NewGuid().ToString("N") };
            Answer(() => Raise(ReceiptReceived, new ReceiptReceivedEventArgs { Receipt = receipt, Sku = sku, ResponseOrigin = ResponseOrigin.Purchase }));
            return receipt;
        }

        internal static void DeliverAnswers()
        {
            int count = s_answers.Count;
            for (int i = 0; i < count; i++)
            {
                s_answers.Dequeue()();
            }
        }

        // The application is gone (its receiver with it): the answers it was waiting for never come.
        internal static void DropAnswers()
        {
            s_answers.Clear();
        }

        static void Answer(Action answer)
        {
            Init();
            s_answers.Enqueue(answer);
        }

        static void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(null, args);
            }
        }
    }

    public class AInAppPurchaseReceiver : MonoBehaviour
    {
        void Update()
        {
            AInAppPurchase.DeliverAnswers();
        }

        void OnDestroy()
        {
            AInAppPurchase.DropAnswers();
        }
    }
}
