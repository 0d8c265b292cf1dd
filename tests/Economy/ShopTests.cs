using Xunit;

// Buying in the shop as ShopScreen's buttons do: the item's Purchase (price 1) or PurchaseForSecondPrice (price 2),
// then Equip.
public class ShopTests
{
    public ShopTests()
    {
        EconomyGame.NewPlayer();
    }

    [Fact]
    public void BuyingAWeaponTakesThePriceAndTheWeaponStaysOwnedAfterARestart()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddSoftCurrency(5000, PlayerData.SCSource.WinMission);
        int softBefore = player.SoftCurrency;
        WeaponShopItem springfield = EconomyGame.Item<WeaponShopItem>("springfield");
        Assert.True(springfield.CanBeBought());

        springfield.Purchase();

        Assert.Equal(softBefore - 4000, player.SoftCurrency);
        EconomyGame.Restart();
        Assert.True(EconomyGame.Item<WeaponShopItem>("springfield").IsPurchased());
        Assert.Equal(softBefore - 4000, MainSingleton.PlayerData.SoftCurrency);
    }

    [Fact]
    public void WithTooLittleMoneyTheWeaponIsNotBoughtAndInsufficientFundsOpens()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.ReduceSoftCurrency(player.SoftCurrency - 3999);
        WeaponShopItem springfield = EconomyGame.Item<WeaponShopItem>("springfield");

        springfield.Purchase();

        Assert.False(springfield.IsPurchased());
        Assert.Equal(3999, player.SoftCurrency);
        Assert.True(InsufficientFundsPopup.IsOpened());
    }

    [Fact]
    public void TheSecondPriceIsPaidInItsOwnCurrency()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddHardCurrency(100, PlayerData.HCSource.WinMission);
        int softBefore = player.SoftCurrency;
        int hardBefore = player.HardCurrency;
        WeaponShopItem springfield = EconomyGame.Item<WeaponShopItem>("springfield");

        springfield.PurchaseForSecondPrice();

        Assert.True(springfield.IsPurchased());
        Assert.Equal(hardBefore - 40, player.HardCurrency);
        Assert.Equal(softBefore, player.SoftCurrency);
    }

    [Fact]
    public void AWeaponOfALaterRegionCannotBeBoughtForWarCash()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddSoftCurrency(20000, PlayerData.SCSource.WinMission);
        int softBefore = player.SoftCurrency;
        WeaponShopItem kar98k = EconomyGame.Item<WeaponShopItem>("kar98k");

        kar98k.Purchase();

        Assert.False(kar98k.IsPurchased());
        Assert.Equal(softBefore, player.SoftCurrency);
    }

    [Fact]
    public void EquippingABoughtWeaponPutsItInItsSlot()
    {
        MainSingleton.PlayerData.AddSoftCurrency(5000, PlayerData.SCSource.WinMission);
        WeaponShopItem springfield = EconomyGame.Item<WeaponShopItem>("springfield");
        springfield.Purchase();
        Assert.True(springfield.CanBeEquipped());

        springfield.Equip();

        Assert.True(springfield.IsEquipped());
        Assert.False(EconomyGame.Item<WeaponShopItem>("m1_garand").IsEquipped());
        Assert.Equal("springfield", MainSingleton.PlayerData.GetWeaponDataForType(WeaponType.RIFLE).Id);
    }

    [Fact]
    public void BuyingAnItemAddsItsCountToTheInventory()
    {
        PlayerData player = MainSingleton.PlayerData;
        int grenadesBefore = player.GrenadesAmount;
        int softBefore = player.SoftCurrency;
        ConsumableShopItem grenades = EconomyGame.Item<ConsumableShopItem>("grenades_3");

        grenades.Purchase();

        Assert.Equal(grenadesBefore + 3, player.GrenadesAmount);
        Assert.Equal(softBefore - 300, player.SoftCurrency);
    }

    [Fact]
    public void BuyingASuitPieceWearsItAndTheOldPieceCanBeEquippedAgain()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddSoftCurrency(5000, PlayerData.SCSource.WinMission);
        SuitShopItem helmet = EconomyGame.Item<SuitShopItem>("ranger_helmet");
        SuitShopItem defaultHelmet = EconomyGame.Item<SuitShopItem>("default_helmet");

        helmet.Purchase();

        Assert.True(helmet.IsPurchased());
        Assert.Same(helmet, player.EquippedHelmet);
        defaultHelmet.Equip();
        Assert.Same(defaultHelmet, player.EquippedHelmet);
        Assert.True(helmet.CanBeEquipped());
    }

    [Fact]
    public void BuyingAPackGivesAllItsParts()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddHardCurrency(200, PlayerData.HCSource.WinMission);
        int hardBefore = player.HardCurrency;
        int softBefore = player.SoftCurrency;
        int grenadesBefore = player.GrenadesAmount;
        PackShopItem pack = EconomyGame.Item<PackShopItem>("pack_starter");
        Assert.False(pack.IsPurchased());

        pack.Purchase();

        Assert.Equal(hardBefore - 150, player.HardCurrency);
        Assert.True(EconomyGame.Item<WeaponShopItem>("springfield").IsPurchased());
        Assert.Equal(softBefore + 3000, player.SoftCurrency);
        Assert.Equal(grenadesBefore + 3, player.GrenadesAmount);
        Assert.True(pack.IsPurchased());
    }

    [Fact]
    public void AMysteryBoxSpinGivesOneOfItsParts()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddHardCurrency(100, PlayerData.HCSource.WinMission);
        MysteryBoxShopItem box = EconomyGame.Item<MysteryBoxShopItem>("box_bronze");
        box.Purchase();
        Assert.Equal(1, player.GetMysteryBoxSpinCount(box.id));
        int soft = player.SoftCurrency, hard = player.HardCurrency, grenades = player.GrenadesAmount;
        bool helmet = EconomyGame.Item<SuitShopItem>("ranger_helmet").IsPurchased();

        // The lucky wheel's spin: drop a part by weight, give it, use the spin.
        MysteryBoxPartShopItem part = RewardHelper.GetRandomReward(box.Parts);
        player.SetDroppedMysteryBoxItem(box.id, part.id);
        part.Give();
        player.SetDroppedMysteryBoxItem(box.id, string.Empty);
        player.AddMysteryBoxSpinCount(box.id, -1);

        int changes = (player.SoftCurrency == soft + 1500 ? 1 : 0) + (player.HardCurrency == hard + 10 ? 1 : 0)
            + (player.GrenadesAmount == grenades + 3 ? 1 : 0) + (!helmet && EconomyGame.Item<SuitShopItem>("ranger_helmet").IsPurchased() ? 1 : 0);
        Assert.Equal(1, changes);
        Assert.Equal(0, player.GetMysteryBoxSpinCount(box.id));
        Assert.Equal(box.id, part.ContainerId);
    }
}
