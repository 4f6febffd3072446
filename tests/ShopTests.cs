// The tank shop, per-tank upgrades and money, played in Level1's shop
// (Tank1 0, Tank2 300 with upgrade prices × 1.5, Tank3 100000).
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using Xunit;

public class ShopTests : SceneTest
{
    [Fact]
    public void TankShopBuysAfterConfirmEquipsAndSwapsOwnedTanks()
    {
        // Money is set before the scene loads so that the shop labels read it as they build.
        Money.MoneyValue = 350;
        Run("load Level1", "frames 5");
        // Item(i) finds the i-th tank entry by its clone suffix, and the prices come in list
        // order.
        Assert.Equal(new[] { "0", "300", "100000" }, Enumerable.Range(1, 3).Select(i => Item(i).PriceText.text));
        Assert.True(Item(1).Bought.activeSelf && Item(1).Equiped.activeSelf);
        Assert.True(Item(2).Price.activeSelf && !Item(2).Bought.activeSelf && !Item(2).Equiped.activeSelf);
        // Tank3's 100000 is more than the 350 held, so its price is shown in red.
        Assert.True(Item(3).PriceText.color == Color.red);
        Run("press ShopItem(Clone)#3 OnClick");
        // Pressing an unaffordable tank opens no confirm box.
        Assert.DoesNotContain("MessageText", Shown());
        Run("press ShopItem(Clone)#2 OnClick");
        Assert.Contains("MessageText: Buy this tank?", Shown());
        Run("press MessageBox OnAccept", "frames 2");
        // 350 minus Tank2's 300 leaves 50.
        Assert.Equal(50, (int)Money.MoneyValue);
        Assert.Equal("50$", TextOf("MoneyLabel"));
        Assert.Equal("Tank2", Find<TankController>().TankID);
        Assert.True(Item(2).Bought.activeSelf && Item(2).Equiped.activeSelf && !Item(1).Equiped.activeSelf);
        Run("press ShopItem(Clone)#1 OnClick", "frames 2");
        Assert.Equal("Tank1", Find<TankController>().TankID);
        // Switching back to an owned tank equips it and costs nothing.
        Assert.Equal(50, (int)Money.MoneyValue);
    }

    [Fact]
    public void BoughtUpgradeIsOnTheNextMissionsTank()
    {
        Money.MoneyValue = 1000;
        Run("load Level1", "frames 5", "press ShopInterface OnCallUpgradesTab", "frames 1");
        ShopInterface ui = Find<ShopInterface>();
        // Only Tank1 is owned, so the upgrades tab lists exactly one tank.
        Assert.Equal("Tank1", Assert.Single(ui.UpgradeItems).Reference.Id);
        Run("press UpgradeItem(Clone)#1 OnClick", "frames 1");
        Assert.Equal(new[] { "Antenna", "TwinCannon", "Armor", "Engine", "Mortar", "Mines" }, ui.UpgradeTankItems.Select(u => u.Reference.Id));
        // The first upgrade selected, Antenna, costs 50; selecting Armor (entry 3) shows 100.
        Assert.Equal("50", TextOf("UpgradePrice"));
        Run("press UpgradeTankItem(Clone)#3 OnClick");
        Assert.Equal("100", TextOf("UpgradePrice"));
        Assert.Equal(ScriptLocalization.Get("Upgrade_Armor"), TextOf("Description"));
        Run("press BuyUpgrade TryBuySelectedUpgradeTank", "frames 1");
        // 1000 minus Armor's 100 leaves 900.
        Assert.Equal(900, (int)Money.MoneyValue);
        Assert.True(Commands.Find("UpgradeTankItem(Clone)#3").GetComponent<UpgradeTankItem>().Equiped.activeSelf);
        // An owned upgrade hides its buy control: no second payment.
        Run("press UpgradeTankItem(Clone)#3 OnClick");
        Assert.Throws<System.ArgumentException>(() => Run("press BuyUpgrade TryBuySelectedUpgradeTank"));
        Assert.Equal(900, (int)Money.MoneyValue);
        Run("load Level1", "frames 5");
        // Armor shows on the next mission's tank as 6 maximum lives, and the health label matches.
        Assert.Equal(6f, Find<TankController>().livesMax);
        Assert.Equal("6/6", TextOf("PlayerHealth"));
    }

    [Fact]
    public void EachUpgradeKindIsOnTheNextMissionsTank()
    {
        // 2000 covers Tank2's 300 and all six upgrades bought below.
        Money.MoneyValue = 2000;
        Run("load Level1", "frames 5");
        float speed = Find<TankController>().tankMoveSpeed;
        // Tank2 with a second turret nested under its launcher.
        GameObject tank2 = (GameObject)Resources.Load("Tank2");
        AutoCannon[] parts = tank2.GetComponentsInChildren<AutoCannon>();
        ((GameObject)Object.Instantiate(parts[0].gameObject)).transform.SetParent(parts[1].transform, false);
        EngineHost.MakeAsset(tank2);
        // Tank2 is bought and then Tank1 is equipped again, so Tank1 goes into the next mission.
        Run("press ShopItem(Clone)#2 OnClick", "press MessageBox OnAccept", "frames 1", "press ShopItem(Clone)#1 OnClick");
        // Tank1: Antenna, TwinCannon, Engine and Mines; Tank2: TwinTurret and TurretShells.
        Run("press ShopInterface OnCallUpgradesTab", "frames 1", "press UpgradeItem(Clone)#1 OnClick", "frames 1");
        BuyUpgrades(1, 2, 4, 6);
        Run("press ShopInterface OnCallUpgradesTab", "frames 1", "press UpgradeItem(Clone)#2 OnClick", "frames 1");
        BuyUpgrades(1, 3);

        Run("load Level1", "frames 5");
        TankController tank = Find<TankController>();
        Assert.Equal(speed * 1.1, tank.tankMoveSpeed, 2);
        // Mines swaps the cannon's bullet prefab for the upgrade's own prefab, Engine gives 1.1
        // times the speed, and TwinCannon gives 2 shots.
        Assert.Same(Find<Shop>().GetUpgradeItem("Mines").RefabToReplace, tank.cannon.bulletPrefab);
        Assert.Equal(2, tank.cannon.fireCount);
        Assert.True(Commands.Find("Antenna").activeSelf);
        Run("press ShopItem(Clone)#2 OnClick", "frames 2");
        AutoCannon[] guns = Find<TankController>().GetComponentsInChildren<AutoCannon>();
        Assert.Equal(new[] { "Turret", "Launcher", "Turret(Clone)" }, guns.Select(g => g.name));
        // TwinTurret doubles every gun, the nested clone included, while TurretShells arms only
        // the two turrets with Shell and leaves the launcher's bullet null.
        Assert.Equal(new[] { 2, 2, 2 }, guns.Select(g => g.fireCount));
        Assert.Equal("Shell", guns[0].bulletPrefab.name);
        Assert.Null(guns[1].bulletPrefab);
        Assert.Equal("Shell", guns[2].bulletPrefab.name);
    }

    [Fact]
    public void UpgradePriceIsTimesTheTanksModifierAndSpentExactly()
    {
        // 149 is one short of Armor on Tank2: 100 times Tank2's 1.5 is 150.
        Money.MoneyValue = 149;
        Run("load Level1", "frames 5");
        // Tank2 is unlocked directly, without paying, so all 149 stay for the upgrade.
        Find<Shop>().GetItemTank("Tank2").UlockItem();
        Run("press ShopInterface OnCallUpgradesTab", "frames 1", "press UpgradeItem(Clone)#2 OnClick", "frames 1");
        ShopInterface ui = Find<ShopInterface>();
        Assert.Equal(new[] { "TwinTurret", "Armor", "TurretShells" }, ui.UpgradeTankItems.Select(u => u.Reference.Id));
        Run("press UpgradeTankItem(Clone)#2 OnClick");
        Assert.Equal("150", TextOf("UpgradePrice"));
        Assert.True(ui.Price.color == Color.red);
        Run("press ShopInterface TryBuySelectedUpgradeTank");
        // The buy is refused with 149 and the money is untouched.
        Assert.Equal(149, (int)Money.MoneyValue);
        Money.MoneyValue = 160;
        Run("press ShopInterface TryBuySelectedUpgradeTank", "frames 1");
        // 160 minus 150 leaves exactly 10.
        Assert.Equal(10, (int)Money.MoneyValue);
        ShopItemUpgrade armor = Find<Shop>().GetUpgradeItem("Armor");
        // Ownership of an upgrade is kept per tank, keyed by "_" plus the tank id.
        Assert.True(armor.HaveThisItem("_Tank2"));
        Assert.False(armor.HaveThisItem("_Tank1"));
    }

    [Fact]
    public void TanksAreListedByPriceWithTank1AndAlwaysHaveItemsOwned()
    {
        Run("load Level1", "frames 5");
        Shop shop = Find<Shop>();
        // The list order is reversed and AlwaysHaveItem holds only Tank3, yet the tab still sorts
        // by price; Tank1 stays owned and Tank3 becomes owned.
        shop.Tanks.Reverse();
        shop.AlwaysHaveItem.Clear();
        shop.AlwaysHaveItem.Add("Tank3");
        Run("press ShopInterface OnCallTankTab", "frames 1");
        Assert.Equal(new[] { "0", "300", "100000" }, Enumerable.Range(1, 3).Select(i => Item(i).PriceText.text));
        Assert.Equal(new[] { true, false, true }, Enumerable.Range(1, 3).Select(i => Item(i).Bought.activeSelf));
    }

    [Fact]
    public void ConfirmChecksTheMoneyAgain()
    {
        Money.MoneyValue = 300;
        Run("load Level1", "frames 5", "press ShopItem(Clone)#2 OnClick");
        // Money drops to 100 while the confirm box is open, so the accept must check the price
        // again.
        Money.SpendItem(200);
        Run("press MessageBox OnAccept", "frames 2");
        Assert.Equal(100, (int)Money.MoneyValue);
        Assert.False(Find<Shop>().GetItemTank("Tank2").HaveThisItem());
        // The purchase fails, Tank2 stays unowned and Tank1 stays equipped.
        Assert.Equal("Tank1", Find<TankController>().TankID);
    }

    [Fact]
    public void MoneyIsKeptAcrossRunsAndLabelsFollowIt()
    {
        Money.MoneyValue = 250;
        Run("load Level1", "frames 2");
        Assert.Equal("250$", TextOf("MoneyLabel"));
        Money.MoneyValue = 150;
        Assert.Equal("150$", TextOf("MoneyLabel"));
        // A run with another save shows its money; setting the file again reads it afresh.
        string saved = PlayerPrefs.FilePath;
        // A fresh prefs file stands for another save, so the menu reads 0$ from it; the file is
        // deleted before the first file is set back.
        PlayerPrefs.FilePath = saved + ".other";
        PlayerPrefs.DeleteAll();
        Run("load menu", "frames 2");
        string other = TextOf("MoneyLabel");
        File.Delete(saved + ".other");
        PlayerPrefs.FilePath = saved;
        Run("load menu", "frames 2");
        Assert.Equal("0$", other);
        // Setting the first file again reloads it, so the 150 written earlier shows.
        Assert.Equal("150$", TextOf("MoneyLabel"));
    }

    [Fact]
    public void SpendingStopsAtZeroAndClearMoneyResets()
    {
        Money.MoneyValue = 50;
        Run("load Level1", "frames 2");
        Money.SpendItem(80);
        // Spending 80 out of 50 stops at 0 rather than going negative.
        Assert.Equal(0, (int)Money.MoneyValue);
        Money.MoneyValue = 70;
        Run("press MoneyLabel CLearMoney");
        Assert.Equal(0, (int)Money.MoneyValue);
        Assert.Equal("0$", TextOf("MoneyLabel"));
    }

    /// <summary>
    /// For each index the upgrade entry is selected, the buy is pressed, and one frame lets the
    /// labels refresh.
    /// </summary>
    static void BuyUpgrades(params int[] items)
    {
        foreach (int n in items)
        {
            Run("press UpgradeTankItem(Clone)#" + n + " OnClick", "press BuyUpgrade TryBuySelectedUpgradeTank", "frames 1");
        }
    }

    static ShopItem Item(int n)
    {
        return Commands.Find("ShopItem(Clone)#" + n).GetComponent<ShopItem>();
    }
}
