/*
 * Drives a running game through text commands and checks how dragons hatch, grow, switch, unlock
 * and trade keys. Each test calls Start from the base class and sends commands with Run. It then
 * checks three things: the state in DataManager.player, the text and visibility of UI labels, and
 * the rows saved to the SQLite file. Item, SwitchTo, TapEgg, Hatch and UnlockEmber hold the
 * command sequences the tests share. Hatch must run first because UnlockEmber and the later
 * purchases expect a hatched Moss. The last two theories call PlayerStats directly, and the
 * key-exchange theory does so without starting a game.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dragons.Definitions;
using Dragons.Logic;
using UnityEngine;
using Xunit;

public class DragonTests : GameTest
{
    const string Large = "UI Root/HUD/LargeGemLabel", Small = "UI Root/HUD/SmallGemLabel", News = "UI Root/NewsFlash/LabelNewsFlash";
    const string CheatGems = "click UI Root/PanelOptions/ButtonCheatGems", CheatKeys = "click UI Root/PanelOptions/ButtonCheatKeys";
    const string OpenShop = "click UI Root/MenuButtons/ButtonBuy", Yes = "click UI Root/PanelModalConfirm/Yes";
    const string OpenAllDragons = "click UI Root/MenuButtons/ButtonAllDragons", TradeKeys = "click UI Root/PanelShopSpecial/ButtonTradeKeys";

    static PlayerStats Player => DataManager.player;

    /// <summary>
    /// Looks through the upgrade grid for an active row whose item has this ID and returns a click
    /// on that row's View. Inactive rows are skipped, so an upgrade the shop is hiding counts as
    /// absent. In that case the ArgumentException makes the test fail at once instead of clicking a
    /// wrong path.
    /// </summary>
    static string Item(int id)
    {
        Transform grid = Game.Find("UI Root/PanelShopUpgrade/Scroll/Grid").transform;
        for (int i = 0; i < grid.childCount; i++)
        {
            UpgradeListItem item = grid.GetChild(i).GetComponent<UpgradeListItem>();
            if (item != null && item.gameObject.activeSelf && item.item.ID == id)
                return "click UI Root/PanelShopUpgrade/Scroll/Grid/" + item.name + "/View";
        }
        throw new ArgumentException("no shop item " + id);
    }

    /// <summary>
    /// Opens the all-dragons panel and picks the DragonItem clone selected by "#n". Slots start at
    /// 0, while dragon IDs start at 1, so SwitchTo(0) makes CurrentDragon 1. The five-second wait
    /// lets the switch finish before anything is asserted.
    /// </summary>
    string SwitchTo(int n)
    {
        return Run(OpenAllDragons, "wait 1", "click UI Root/PanelAllDragons/Grid/DragonItem(Clone)#" + n + "/Button", "wait 5");
    }

    void TapEgg(int times)
    {
        for (int i = 0; i < times; i++)
            Run("click 01Dragon/Egg");
    }

    /// <summary>
    /// Buys upgrade 100, which cracks the egg, and then taps ten times. The first test shows that
    /// the tenth tap hatches the dragon, and the wait lets the Young model appear.
    /// </summary>
    void Hatch()
    {
        Run(CheatGems, OpenShop, "wait 1", Item(100), "wait 1");
        TapEgg(10);
        Run("wait 3");
    }

    /// <summary>
    /// The cheat gives enough keys for the 5-key unlock of the dragon in slot 1, which is then
    /// confirmed with Yes. This leaves Ember as the current dragon.
    /// </summary>
    void UnlockEmber()
    {
        Run(CheatKeys);
        SwitchTo(1);
        Run("click 02Dragon/Lock", Yes, "wait 3");
    }

    [Fact]
    public void HatchUpgradeCracksEggTapsHatchYoungAndEvolveMakesAdult()
    {
        Start();
        // Adds the Special type to the types the upgrade shop lists, so that Item can find the
        // evolve upgrade 140 in the grid later in this test.
        Game.Find("UI Root/PanelShopUpgrade").GetComponent<ShopUpgrade>().upgradeTypes.Add(UpgradeType.Special);
        Run(CheatGems, OpenShop, "wait 1", Item(100), "wait 1");
        Assert.Equal(DragonPhase.EggCrack, Player.ReturnCurrentDragonPhase());
        Assert.Equal("Click to Hatch!", Text(Large));
        TapEgg(9);
        // The small label counts taps toward the ten needed. After nine taps the phase is still
        // EggCrack.
        Assert.Equal("9/10", Text(Small));
        Assert.Equal(DragonPhase.EggCrack, Player.ReturnCurrentDragonPhase());
        TapEgg(1);
        Run("wait 3");
        Assert.Equal(DragonPhase.Young, Player.ReturnCurrentDragonPhase());
        Assert.True(Shown("01Dragon/DragonB") && Shown("01Dragon/Gem") && !Shown("01Dragon/Egg"));
        // Integer columns come back from SQLite as long, so the enum is cast to long before it is
        // compared.
        Assert.Equal((long)DragonPhase.Young, Rows("select Phase from CoreDragonDefinition where ID=1")[0][0]);

        Run(CheatGems, OpenShop, "wait 1", Item(140), "wait 3");
        Assert.Equal(DragonPhase.Adult, Player.ReturnCurrentDragonPhase());
        Assert.True(Shown("01Dragon/DragonC") && !Shown("01Dragon/DragonB"));
        Assert.Equal("Your dragon grows into an adult!", Text(News));
        Assert.Equal((long)DragonPhase.Adult, Rows("select Phase from CoreDragonDefinition where ID=1")[0][0]);
        // After evolving, the visible rows must list each upgrade ID only once, and at least one
        // row must be shown.
        Transform grid = Game.Find("UI Root/PanelShopUpgrade/Scroll/Grid").transform;
        List<int> shown = Enumerable.Range(0, grid.childCount).Select(grid.GetChild)
            .Where(c => c.gameObject.activeSelf && c.GetComponent<UpgradeListItem>() != null).Select(c => c.GetComponent<UpgradeListItem>().item.ID).ToList();
        Assert.NotEmpty(shown);
        Assert.Equal(shown.Distinct().Count(), shown.Count);
    }

    [Fact]
    public void AllDragonsPanelSwitchesToOtherDragonsNameGemsAndGps()
    {
        Start();
        Hatch();
        Run(CheatGems, OpenShop, "wait 1", Item(101), "wait 1");
        UnlockEmber();
        Assert.Equal("Ember", Text("UI Root/PanelShopUpgrade/Title"));
        Assert.Equal("0", Text(Large));

        // Switching back to slot 0 shows Moss again, with its own gems and GPS. This shows that
        // each dragon keeps its own counters.
        SwitchTo(0);
        Assert.Equal(1, Player.CurrentDragon);
        Assert.Equal("Moss", Text("UI Root/PanelShopUpgrade/Title"));
        // The label uses comma thousands separators, so it is parsed with the invariant culture.
        // The range allows for gems that GPS adds while the waits run.
        Assert.InRange(float.Parse(Text(Large), NumberStyles.AllowThousands, CultureInfo.InvariantCulture), 999990f, 1000100f);
        Assert.Equal("1 Per Second", Text(Small));
        SwitchTo(1);
        Assert.Equal("0 Per Second", Text(Small));
    }

    [Fact]
    public void LockedDragonUnlocksWithKeysAfterConfirmElsePurchaseScreen()
    {
        Start();
        // Switches to the locked second slot and restarts, so the lock checks run on a state
        // loaded back from disk.
        SwitchTo(1);
        Restart();
        Assert.True(DataManager.ranvid);
        Assert.Equal("Ember", Text(Large));
        Run("click 02Dragon/Lock", "wait 0.5");
        Assert.Equal("You do not have enough keys to unlock this dragon!", Text(News));
        Assert.True(Shown("UI Root/PanelModalPurchase"));

        Run("click UI Root/PanelModalPurchase/Close", CheatKeys, "click 02Dragon/Lock");
        // Now that the cheat has added keys, clicking the lock asks for confirmation instead of
        // opening the purchase screen.
        Assert.Equal("Use 5 keys to unlock this dragon?", Text("UI Root/PanelModalConfirm/Message"));
        Run(Yes, "wait 3");
        Assert.Equal("You are now the proud owner of, Ember, the Fire dragon!", Text(News));
        Assert.Equal(2, Player.CurrentDragon);
        // 10 cheat keys minus the 5-key cost leaves 5.
        Assert.Equal(5f, Player.TotalKeys);
        Assert.True(Shown("02Dragon/Egg") && !Shown("02Dragon/Lock"));
        // The player row stores CurrentDragon as an integer (long) and TotalKeys as a real
        // (double). A second dragon row now exists.
        Assert.Equal(new object[] { 2L, 5.0 }, Rows("select CurrentDragon, TotalKeys from CorePlayerDefinition")[0]);
        Assert.Equal(2, Rows("select ID from CoreDragonDefinition").Count);
    }

    [Fact]
    public void TradeKeyForGemsAfterConfirmElsePurchaseScreenOrLockedMessage()
    {
        Start();
        Run("click UI Root/MenuButtons/ButtonBuySpecial", "wait 1", TradeKeys);
        Assert.True(Shown("UI Root/PanelModalPurchase"));

        Run("click UI Root/PanelModalPurchase/Close", CheatKeys, TradeKeys);
        // 360,000 is the smallest amount ReturnKeyExchange gives, and Moss has no GPS at this
        // point.
        Assert.Equal("Exchange 1 key for 360,000 Green dragon gems?", Text("UI Root/PanelModalConfirm/Message"));
        Run(Yes, "wait 1");
        Assert.Equal("360,000", Text(Large));
        // One key is spent out of the 10 the cheat gave.
        Assert.Equal(9f, Player.TotalKeys);
        Assert.Equal(360000.0, Rows("select TotalGemsOwned from CoreDragonDefinition where ID=1")[0][0]);

        SwitchTo(1);
        Run(TradeKeys);
        // Trading while a locked dragon is selected only shows a message, and the key count stays
        // at 9.
        Assert.Equal("This dragon is locked.", Text("UI Root/PanelModalMessage/Message"));
        Assert.Equal(9f, Player.TotalKeys);
    }

    [Fact]
    public void StatsPanelShowsDragonAndTimesInAnyTimeZone()
    {
        // Moves the process to a non-UTC time zone, and clears TimeZoneInfo's cache so the local
        // zone is read again. The finally block restores the old TZ value, so later tests see the
        // original zone.
        string zone = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        TimeZoneInfo.ClearCachedData();
        try
        {
            Start();
            TapEgg(3);
            Run("wait 1", "click UI Root/MenuButtons/ButtonStats", "wait 1");
            Assert.Equal("Moss", Text("UI Root/PanelOverlay/DragonStats/LabelName"));
            // The times are matched with \d+ because they depend on how long the run takes. GPS is
            // 0 because the egg has not hatched, and the three taps show up as Total Clicks: 3.
            Assert.Matches(@"^Green Dragon\n\nGems Per Second: 0\nGem Type: Green\nTotal Clicks: 3\nTime Since Started: \d+ sec\nCurrent Session: \d+ sec\n\nGreen Dragon Lore:$",
                Text("UI Root/PanelOverlay/DragonStats/LabelStats"));

            Game.Quit();
            // TimeStarted is stored as UTC ticks in text form. The row is changed between Quit and
            // Start so that the next Start loads the value two days back. The panel must show 48
            // hours whatever the local offset is.
            Rows("update CorePlayerDefinition set TimeStarted = '" + DateTime.UtcNow.AddDays(-2).Ticks + "'");
            Start();
            Run("click UI Root/MenuButtons/ButtonStats", "wait 1");
            Assert.Contains("Time Since Started: 48 hours\n", Text("UI Root/PanelOverlay/DragonStats/LabelStats"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }

    /// <summary>
    /// Dragon 2 costs 5 keys: 4 keys fail and keep all 4, while 5 keys buy it and leave 0. Dragon
    /// 13 needs no keys but needs a share count of 5. It is added to the owned dragons without
    /// becoming the current dragon, which is why the id &lt; 13 check keeps CurrentDragon at 1. A
    /// failed purchase opens the purchase screen.
    /// </summary>
    [Theory]
    [InlineData(2, 4f, 0, false, 4f)]
    [InlineData(2, 5f, 0, true, 0f)]
    [InlineData(13, 0f, 5, true, 0f)]
    public void PurchaseDragonNeedsKeyCostOrFiveSharesForShareLock(int id, float keys, int shares, bool owned, float keysLeft)
    {
        Start();
        Player.TotalKeys = keys;
        DataManager.Options.MyShareCount = shares;
        Player.PurchaseDragon(id);
        Assert.Equal(owned, Player.DragonsOwned.Exists(d => d.ID == id));
        Assert.Equal(keysLeft, Player.TotalKeys);
        Assert.Equal(owned ? 2 : 1, Rows("select ID from CoreDragonDefinition").Count);
        Assert.Equal(owned && id < 13 ? id : 1, Player.CurrentDragon);
        if (!owned)
            Assert.True(Shown("UI Root/PanelModalPurchase"));
    }

    /// <summary>
    /// The exchange is an hour of GPS with a floor of 360,000. For example, 99.9 × 3600 = 359,640
    /// is raised to 360,000, while 250 × 3600 = 900,000 is used as it is.
    /// </summary>
    [Theory]
    [InlineData(99.9f, 360000f)]
    [InlineData(250f, 900000f)]
    public void KeyExchangeGivesAnHourOfGpsButAtLeast360000(float gps, float expected)
    {
        PlayerStats player = new PlayerStats();
        player.DragonsOwned.Add(new DragonDefinition { ID = 1, GPS = gps });
        player.OwnedDragonIndex = 0;
        Assert.Equal(expected, player.ReturnKeyExchange());
    }
}
