using Xunit;

// Buying currency in the bank: BankPopup's plate calls the IAP item's Purchase, which goes through IAPProcessor and
// the store (the billing stand-in). The store never pays by itself; only a test's TestDeliverReceipt does.
// A receipt that a test delivers is validated by the game server first and refused (PurchaseValidationTests).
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
    public void APurchaseWaitsForTheStoresAnswerBeforeAnother()
    {
        IAPShopItem gold = EconomyGame.Item<IAPShopItem>("gold_small");
        IAPShopItem warcash = EconomyGame.Item<IAPShopItem>("warcash_large");

        Assert.True(IAPProcessor.Instance.BuyIAP(gold));
        Assert.False(IAPProcessor.Instance.BuyIAP(warcash));
        EconomyGame.Frames(2);
        Assert.True(IAPProcessor.Instance.BuyIAP(warcash));
    }
}
