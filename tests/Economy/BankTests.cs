using Xunit;
using Zenmetor.Plugins.AInAppPurchase;

// Buying currency in the bank: BankPopup's plate calls the IAP item's Purchase, which goes through IAPProcessor and
// the store (the billing stand-in). The store never pays by itself; only a test's TestDeliverReceipt does.
public class BankTests
{
    public BankTests()
    {
        EconomyGame.NewPlayer();
    }

    [Fact]
    public void BuyingGoldEndsUnpaidThroughTheStoresFailure()
    {
        PlayerData player = MainSingleton.PlayerData;
        int hardBefore = player.HardCurrency;
        IAPShopItem gold = EconomyGame.Item<IAPShopItem>("gold_small");

        gold.Purchase();
        Assert.True(gold.isInProcessing);
        Assert.True(IAPProcessor.IsTransactionStarted());
        EconomyGame.Frames(3);

        Assert.False(gold.isInProcessing);
        Assert.False(IAPProcessor.IsTransactionStarted());
        Assert.Equal(hardBefore, player.HardCurrency);
    }

    [Fact]
    public void APackTappedInTheBankEndsUnpaidAndTheBankStaysOpen()
    {
        PlayerData player = MainSingleton.PlayerData;
        int hardBefore = player.HardCurrency;

        // The home overlay's plus button.
        BankPopup.TryToOpen("home");
        EconomyGame.Frames(2);
        IAPShopItemPlate[] plates = UnityEngine.Object.FindObjectsOfType<IAPShopItemPlate>();
        Assert.Equal(4, plates.Length);
        UICamera.Tap(plates[0].gameObject);
        Assert.True(NUIWindow.IsOpened<IAPBuyPopup>());
        EconomyGame.Frames(3);

        Assert.False(NUIWindow.IsOpened<IAPBuyPopup>());
        Assert.False(IAPProcessor.IsTransactionStarted());
        Assert.True(BankPopup.IsOpened());
        Assert.Equal(hardBefore, player.HardCurrency);
    }

    [Fact]
    public void WithTooLittleGoldForAPackGetMoreNowOpensTheBank()
    {
        PackShopItem pack = EconomyGame.Item<PackShopItem>("pack_starter");
        Assert.True(MainSingleton.PlayerData.HardCurrency < pack.price);

        pack.Purchase();
        EconomyGame.Frames(2);
        InsufficientFundsPopup popup = UnityEngine.Object.FindObjectOfType<InsufficientFundsPopup>();
        UICamera.Tap(popup.transform.Find("Themes/HardLucky/Button2").gameObject);
        EconomyGame.Frames(2);

        Assert.False(InsufficientFundsPopup.IsOpened());
        Assert.True(BankPopup.IsOpened());
        Assert.False(pack.IsPurchased());
    }

    [Fact]
    public void OnlyAReceiptFromTheStoreDeliversTheGold()
    {
        PlayerData player = MainSingleton.PlayerData;
        int hardBefore = player.HardCurrency;
        IAPProcessor.Instance.StartProcessing();

        Receipt receipt = AInAppPurchase.TestDeliverReceipt("com.example.normandy.gold_small", ItemType.Managed);
        EconomyGame.Frames(2);

        Assert.Equal(hardBefore + 100, player.HardCurrency);
        Assert.True(receipt.Confirmed);
    }

    [Fact]
    public void APurchaseWaitsForTheStoresAnswerBeforeAnother()
    {
        IAPShopItem gold = EconomyGame.Item<IAPShopItem>("gold_small");
        IAPShopItem warcash = EconomyGame.Item<IAPShopItem>("warcash_large");

        Assert.True(IAPProcessor.Instance.BuyIAP(gold));
        Assert.False(IAPProcessor.Instance.BuyIAP(warcash));
        EconomyGame.Frames(2);
        Assert.True(IAPProcessor.Instance.BuyIAP(warcash));
    }

    [Fact]
    public void BuyingTheLargestIAPPutsThePlayerInItsSegmentAtOnce()
    {
        UsersSegmentation segmentation = MainSingleton.UsersSegmentation;
        IAPProcessor.Instance.StartProcessing();

        AInAppPurchase.TestDeliverReceipt("com.example.normandy.gold_medium", ItemType.Managed);
        EconomyGame.Frames(2);

        Assert.True(segmentation.IsUserInSegment("gold_medium_buyers"));
        Assert.True(segmentation.IsUserInSegment("payers"));
    }

    [Fact]
    public void ASubscriptionPaysItsDailyGoldOncePerServerDay()
    {
        PlayerData player = MainSingleton.PlayerData;
        int hardBefore = player.HardCurrency;
        IAPProcessor.Instance.StartProcessing();

        // The day's gold comes when its popup closes.
        AInAppPurchase.TestDeliverReceipt("com.example.normandy.gold_monthly", ItemType.Subscription);
        EconomyGame.Frames(200);
        Assert.Equal(hardBefore + 20, player.HardCurrency);

        Assert.False(player.CheckSubscriptionReward(false));
        EconomyGame.At(EconomyGame.Start.AddDays(1).AddMinutes(1));
        Assert.True(player.CheckSubscriptionReward(false));
        EconomyGame.Frames(200);
        Assert.Equal(hardBefore + 40, player.HardCurrency);
    }

    [Fact]
    public void TheBanksGoldLabelCountsUpToTheBalanceThatAPaidPurchaseBrings()
    {
        BankPopup.TryToOpen("home");
        EconomyGame.Frames(2);
        BankPopup bank = UnityEngine.Object.FindObjectOfType<BankPopup>();
        // A pack tapped (the store answers unpaid), then a receipt that pays: its gold flies to the bank's label.
        UICamera.Tap(UnityEngine.Object.FindObjectsOfType<IAPShopItemPlate>()[0].gameObject);
        EconomyGame.Frames(5);
        AInAppPurchase.TestDeliverReceipt("com.example.normandy.gold_small", ItemType.Managed);

        Assert.True(GameHost.Until(() => NUIWindow.IsOpened<PurchaseSuccessPopup>(), 10));
        Assert.True(GameHost.Until(() => !NUIWindow.IsOpened<PurchaseSuccessPopup>(), 600));
        Assert.Equal(UIUtil.FormatHcCurrencyString(MainSingleton.PlayerData.HardCurrency, true), GameHost.Label(bank, "HCLabel").text);
    }
}
