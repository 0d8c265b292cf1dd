using UnityEngine;
using Xunit;

// The shop and upgrade screens as the player reaches them: the home screen's weapons button opens the shop on the
// weapons, a weapon's plate selects it, its buttons buy and equip it; a bought weapon's upgrade button opens its tree,
// whose first node starts for its price.
public class ShopScreenTests
{
    public ShopScreenTests()
    {
        UIGame.NewPlayer();
    }

    // The shop as the home screen's button (WeaponsButton, AvatarUpgradesButton) opens it.
    internal static ShopScreen OpenFromHome(string button)
    {
        HomeScreen home = MainSingleton.NUI.OpenHomeScreen();
        Engine.Frames(3);
        UIGame.Tap(MainSingleton.NUI.windowManager.FindActiveWindowOfType<VIPEventLaunchPopup>(), "All/CloseButton");
        UICamera.Tap(home.transform.Find("Bottom/AnimationBottom/Buttons/Center/" + button).gameObject);
        for (int i = 0; i < 60 && !(MainSingleton.NUI.screen is ShopScreen); i++) Engine.Frames(1);
        Engine.Frames(3);
        return MainSingleton.NUI.screen as ShopScreen;
    }

    static ShopScreen OpenWeapons()
    {
        return OpenFromHome("WeaponsButton");
    }

    static void Tap(ShopScreen shop, string path)
    {
        UICamera.Tap(shop.transform.Find(path).gameObject);
        Engine.Frames(2);
    }

    static void Category(ShopScreen shop, string groupId)
    {
        foreach (WeaponTypePlate plate in shop.GetComponentsInChildren<WeaponTypePlate>())
            if (plate.GetItemId() == groupId)
            {
                UICamera.Tap(plate.gameObject);
                Engine.Frames(30);
                return;
            }
        Assert.Fail("no category " + groupId);
    }

    static void Select(ShopScreen shop, string weaponId)
    {
        foreach (CommonShopItemPlate plate in shop.GetComponentsInChildren<CommonShopItemPlate>())
            if (plate.item != null && plate.item.id == weaponId)
            {
                UICamera.Tap(plate.gameObject);
                Engine.Frames(2);
                return;
            }
        Assert.Fail("no plate of " + weaponId);
    }

    static WeaponShopItem Weapon(string id)
    {
        return (WeaponShopItem)MainSingleton.ShopData.ShopConfig.FindItemById(id);
    }

    [Fact]
    public void AWeaponIsBoughtForWarCashAndEquippedFromTheShopScreen()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddSoftCurrency(5000, PlayerData.SCSource.WinMission);
        int softBefore = player.SoftCurrency;
        ShopScreen shop = OpenWeapons();
        Category(shop, "rifles");
        Assert.Equal("m1_garand", shop.selectedPlate.item.id); // the equipped rifle, selected with no tap
        Select(shop, "springfield");

        Tap(shop, "Right/AnimationRight/Right/Button1");

        Assert.True(Weapon("springfield").IsPurchased());
        Assert.Equal(softBefore - 4000, player.SoftCurrency);
        Assert.False(Weapon("springfield").IsEquipped());
        Assert.Equal("EQUIP", shop.transform.Find("Right/AnimationRight/Right/Button2/Label3").GetComponent<UILabel>().text);
        // the BUY of the price that these buttons showed is gone: the owned weapon's read only Upgrade and EQUIP
        Assert.False(shop.transform.Find("Right/AnimationRight/Right/Button1/Label1").gameObject.activeSelf);
        Assert.False(shop.transform.Find("Right/AnimationRight/Right/Button2/Label1").gameObject.activeSelf);

        Tap(shop, "Right/AnimationRight/Right/Button2");

        Assert.True(Weapon("springfield").IsEquipped());

        // back from the rifles shows the weapons' categories, and back again the home screen
        HomeScreenTests.PressBack();
        Engine.Frames(30);
        Assert.Contains("rifles", System.Array.ConvertAll(shop.GetComponentsInChildren<WeaponTypePlate>(), p => p.GetItemId()));
        HomeScreenTests.PressBack();
        Engine.Frames(30);
        Assert.IsType<HomeScreen>(MainSingleton.NUI.screen);
    }

    // The armor button's outfits list every visible suit piece, the equipped uniform first and selected, also when opened
    // again; a piece is bought for war cash.
    [Fact]
    public void TheArmorsOutfitsListTheSuitPiecesAndOneIsBoughtForWarCash()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddSoftCurrency(1500, PlayerData.SCSource.WinMission);
        int softBefore = player.SoftCurrency;
        ShopScreen shop = OpenFromHome("AvatarUpgradesButton");
        Category(shop, "outfits");
        HomeScreenTests.PressBack(); // and again: the list stays in view
        Category(shop, "outfits");

        SuitShopItemPlate[] plates = shop.GetComponentsInChildren<SuitShopItemPlate>();
        Assert.Equal(new[] { "GI UNIFORM", "RANGER OUTFIT", "RANGER HELMET", "RANGER", "RANGER JACKET", "RANGER TROUSERS" },
            System.Array.ConvertAll(plates, p => p.item.name));
        Assert.Equal("EQUIPPED", plates[0].transform.Find("Panel1/Status").GetComponent<UILabel>().text);
        Assert.Same(plates[0], shop.selectedPlate);

        Select(shop, plates[3].item.id);
        Tap(shop, "Right/AnimationRight/RightSuitItem/Button1a");

        Assert.Equal(softBefore - 1500, player.SoftCurrency);
        Assert.True(plates[3].item.IsEquipped());
    }

    [Fact]
    public void ABoughtWeaponsUpgradeButtonOpensItsTreeAndStartsItsFirstNode()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddSoftCurrency(5000, PlayerData.SCSource.WinMission);
        ShopScreen shop = OpenWeapons();
        Category(shop, "rifles");
        Select(shop, "springfield");
        Tap(shop, "Right/AnimationRight/Right/Button1");
        int softBefore = player.SoftCurrency;

        Tap(shop, "Right/AnimationRight/Right/Button1");
        Engine.Frames(3);
        UpgradeScreen upgrade = MainSingleton.NUI.screen as UpgradeScreen;
        Assert.NotNull(upgrade);
        Assert.Equal("springfield", upgrade.currentEntity);
        Assert.Equal("PRECISION I", upgrade.selectedPlate.node.name);

        UICamera.Tap(upgrade.button1.gameObject);
        Engine.Frames(2);

        Assert.Equal(softBefore - 500, player.SoftCurrency);
        Assert.Equal(1, MainSingleton.UpgradeManager.GetUpgradesInProcessCount("springfield"));
        Assert.Equal(UpgradeTreeNodePlate.State.Upgrading, upgrade.selectedPlate.state);
    }
}
