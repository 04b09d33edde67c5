/*
 * Checks the gem economy of a running game: gems per click, lava boosts, the power meter and its
 * special drops, GPS ticking, shop purchases and hidden upgrades. The Facts play through the UI
 * with commands. Several Theories set fields on Moss or DataManager.player and call AddClick,
 * adjustlava, AddClickToPowerMeter or PurchaseUpgrade directly, which isolates one rule at a time.
 * StartYoung gives a hatched Moss that has been reloaded from the database.
 */
using System.Collections.Generic;
using System.Linq;
using Dragons.Definitions;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
    const string Shop = "UI Root/PanelShopUpgrade/Scroll/Grid/", Key = "GamePlayManager/SpecialTop/SpecialDropKey(Clone)";

    /// <summary>
    /// Moss is always the first owned dragon, because these tests never buy another one.
    /// </summary>
    static DragonDefinition Moss => DataManager.player.DragonsOwned[0];

    string Clicks(string path, int count)
    {
        // Sends count identical clicks in a single Run.
        return Run(Enumerable.Repeat("click " + path, count).ToArray());
    }

    // Warm the egg, crack it open, and start again: the young Moss comes back from the database.
    void StartYoung()
    {
        Start();
        Clicks("01Dragon/Egg", 6);
        Run("wait 1", "click UI Root/MenuButtons/ButtonBuy", "wait 1", "click " + Shop + "ListItem-001/View", "wait 3");
        Clicks("01Dragon/Egg", 10);
        Run("wait 3");
        Restart();
    }

    [Fact]
    public void ClickingTheGemShowsLabelRaisesGemsLavaAndMeterThenBoosts()
    {
        Start();
        float lava = DataManager.DynData.LavaCurrentPosition;
        Run("click 01Dragon/Egg");
        Assert.Contains("/ClickedLabel(Clone): +1\n", Game.Screen());
        Assert.Equal(1f, Moss.TotalGemsOwned);
        Assert.Equal(1f, DataManager.player.TotalCurrentGems);
        // A single click is enough for the lifetime total to be in the database, so the row is
        // written without waiting.
        Assert.Equal(1.0, Rows("select LifetimeGemsOwned from CoreDragonDefinition where ID = 1")[0][0]);
        Assert.True(DataManager.DynData.LavaCurrentPosition > lava);
        // One click with Single lava fills the meter by about a third of a percent, compared to
        // four decimal places.
        Assert.Equal(0.0033f, Game.Find("UI Root/HUD/PowerMeter").GetComponent<UITexture>().fillAmount, 4);

        // Six clicks in all: the rising lava reaches Double on the last two, so 4 × 1 + 2 × 1.5 =
        // 7 gems.
        Clicks("01Dragon/Egg", 5);
        string screen = Run("wait 0.2", "screen");
        Assert.Contains("/ClickedBonusLabel(Clone): Click Boost!", screen);
        Assert.Contains("/ClickedLabel(Clone): +1.5\n", screen);
        // The label objects must be named as clones of a prefab, never as a clone of a clone.
        Assert.DoesNotContain("(Clone)(Clone)", screen);
        Assert.Equal(7f, Moss.TotalGemsOwned);
        Assert.Equal("7", Text("UI Root/HUD/LargeGemLabel"));
        Assert.Equal(7.0, Rows("select TotalGemsOwned from CoreDragonDefinition where ID = 1")[0][0]);
    }

    [Fact]
    public void GemsPerSecondGrowGemsAndLabelsOverTime()
    {
        StartYoung();
        Run("click UI Root/PanelOptions/ButtonCheatGems", "click UI Root/MenuButtons/ButtonBuy", "wait 1", "click " + Shop + "ListItem-001/View", "wait 1");
        Assert.Equal("1 Per Second", Text("UI Root/HUD/SmallGemLabel"));
        float gems = Moss.TotalGemsOwned;
        Run("wait 10");
        // With 1 GPS, ten seconds should add about 10 gems. The window from 7 to 10.5 allows for
        // timing.
        Assert.InRange(Moss.TotalGemsOwned - gems, 7f, 10.5f);
        // The large label shows the rounded total with thousands separators.
        Assert.Equal(Mathf.Round(Moss.TotalGemsOwned).ToString("#,#"), Text("UI Root/HUD/LargeGemLabel"));
    }

    [Fact]
    public void BuyingInTheShopSpendsGemsOrKeysAndSaves()
    {
        StartYoung();
        Run("click UI Root/MenuButtons/ButtonBuy", "wait 1", "click " + Shop + "ListItem-001/View", "wait 0.2");
        // A Young Moss without the cheat cannot afford the item, so the quantity stays at x0.
        Assert.Equal("Not Enough Gems!", Text("UI Root/NewsFlash/LabelNewsFlash"));
        Assert.Equal("x0", Text(Shop + "ListItem-001/View/Qty"));

        Run("click UI Root/PanelOptions/ButtonCheatGems", "click UI Root/PanelOptions/ButtonCheatKeys");
        float gems = Moss.TotalGemsOwned;
        Run("click " + Shop + "ListItem-001/View");
        // The first unit costs 10 gems. The half-gem slack covers GPS added while the click is
        // handled.
        Assert.InRange(Moss.TotalGemsOwned, gems - 10f, gems - 9.5f);
        Run("wait 1");
        Assert.Equal("x1", Text(Shop + "ListItem-001/View/Qty"));
        // After one purchase the next unit costs 12, and both values are saved to UpgradesNormal.
        Assert.Equal("12", Text(Shop + "ListItem-001/View/Cost"));
        Assert.Equal("1 Per Second", Text("UI Root/HUD/SmallGemLabel"));
        Assert.Equal(new object[] { 1L, 12.0 }, Rows("select QuantityOwned, CurrentCost from UpgradesNormal where ID = 101")[0]);

        Run("click " + Shop + "ListItem-004/View");
        // ListItem-004 is the key upgrade 130. It costs 2 keys out of the cheat's 10 and raises
        // GPS from 1 to 11.
        Assert.Equal("Use 2 keys to unlock this upgrade?", Text("UI Root/PanelModalConfirm/Message"));
        Run("click UI Root/PanelModalConfirm/Yes", "wait 1");
        Assert.Equal(8f, DataManager.player.TotalKeys);
        Assert.Equal("11 Per Second", Text("UI Root/HUD/SmallGemLabel"));
        Assert.Equal(8.0, Rows("select TotalKeys from CorePlayerDefinition")[0][0]);
        Assert.Single(Rows("select * from UpgradesNormal where ID = 130 and QuantityOwned = 1"));
    }

    [Fact]
    public void BuyingUnlocksNextItemsAndMetConditionShowsHiddenUpgrade()
    {
        StartYoung();
        Run("click UI Root/PanelOptions/ButtonCheatGems", "click UI Root/MenuButtons/ButtonBuy", "wait 1");
        // Buying ClickGPO-01, ClickGPO-03 and one ListItem-002 brings the next click upgrades into
        // the list under new names, and the names checked as absent are no longer listed.
        Run("click " + Shop + "ClickGPO-01/View", "click " + Shop + "ClickGPO-03/View", "click " + Shop + "ListItem-002/View", "wait 1");
        string screen = Game.Screen();
        Assert.Contains("ClickGPO-02/View/Name: Diamond Claws", screen);
        Assert.Contains("ClickGPO-04/View/Name: Deep Slumber", screen);
        Assert.DoesNotContain("Sharp Claws", screen);
        Assert.DoesNotContain("Burrow Blessing", screen);

        // A second ListItem-002 purchase meets the quantity condition. Burrow Blessing then
        // appears under Specials, and a met-condition row is saved.
        Run("click " + Shop + "ListItem-002/View", "wait 1");
        Assert.Equal("Burrow Blessing", Text(Shop + "Specials-001/View/Name"));
        Assert.Single(Rows("select * from CoreMetConditions where upgradeID = 102 and CID = 1"));
        Run("click " + Shop + "Specials-001/View", "wait 1");
        Assert.Equal("Burrow Mastery", Text(Shop + "Specials-002/View/Name"));
        Assert.Equal("20 Per Second", Text("UI Root/HUD/SmallGemLabel"));
    }

    [Fact]
    public void FullPowerMeterDropsSpecialsThatGiveGemsAndAKey()
    {
        Start();
        // Both loops have upper limits, so a meter that never fills or a key that never drops
        // fails the test instead of hanging it.
        for (int i = 0; i < 600 && !DataManager.player.inSpecialDrop; i++)
            Run("click 01Dragon/Egg");
        Run("wait 2");
        float gems = Moss.TotalGemsOwned, total = DataManager.player.TotalCurrentGems;
        Run("click GamePlayManager/SpecialTop/SpecialDropEarth(Clone)");
        // The earth drop adds 10 gems to the dragon and to the player's total, and shows a +10
        // bonus label.
        Assert.Equal(gems + 10f, Moss.TotalGemsOwned);
        Assert.Equal(total + 10f, DataManager.player.TotalCurrentGems);
        Assert.Contains("/ClickedBonusLabel(Clone): +10\n", Game.Screen());
        for (int i = 0; i < 2000 && !Shown(Key); i++)
            Run(DataManager.player.inSpecialDrop ? "wait 0.05" : "click 01Dragon/Egg");
        Run("click " + Key, "wait 4");
        Assert.Equal(1f, DataManager.player.TotalKeys);
        Assert.Equal(1.0, Rows("select TotalKeys from CorePlayerDefinition")[0][0]);
        Assert.False(DataManager.player.inSpecialDrop);
    }
    /// <summary>
    /// Upgrade 101 costs 10 gems and upgrade 130 costs 2 keys. Having 9.9 gems or 1 key fails with
    /// a news flash and spends nothing, and a failed key purchase leaves the gems alone. Upgrade
    /// 105 is hidden behind a condition, so buying it sends no flash (LastOrDefault gives null) and
    /// changes nothing. The owned count is 1 exactly when something was spent.
    /// </summary>
    [Theory]
    [InlineData(101, 10f, 0f, "A patch of glowing moss yields gems.", 0f, 0f)]
    [InlineData(101, 9.9f, 0f, "Not Enough Gems!", 9.9f, 0f)]
    [InlineData(130, 0f, 2f, "A hoard of gold bought with keys.", 0f, 0f)]
    [InlineData(130, 50f, 1f, "Not Enough Keys!", 50f, 1f)]
    [InlineData(105, 500f, 0f, null, 500f, 0f)]
    public void PurchaseSpendsGemsOrKeysOnlyWhenEnoughAndUnlocked(int id, float gems, float keys, string news, float gemsLeft, float keysLeft)
    {
        Start();
        List<string> flashes = new List<string>();
        EventManager.story_newsFlashEvent += flashes.Add;
        Moss.TotalGemsOwned = gems;
        DataManager.player.TotalKeys = keys;
        DataManager.player.PurchaseUpgrade(id);
        Assert.Equal(news, flashes.LastOrDefault());
        Assert.Equal(gemsLeft, Moss.TotalGemsOwned);
        Assert.Equal(keysLeft, DataManager.player.TotalKeys);
        Assert.Equal(gemsLeft == gems && keysLeft == keys ? 0 : 1, DataManager.player.ReturnOwnedUpgrades(id).Count);
    }

    [Theory]
    [InlineData(LavaStatus.Single, 2f)]
    [InlineData(LavaStatus.Double, 2.5f)]
    [InlineData(LavaStatus.Triple, 3f)]
    public void ClickIsGemRateTimesLavaPlusHalfPercentOfGps(LavaStatus lava, float gain)
    {
        Start();
        Moss.GPS = 200f;
        Moss.LavaMultiplier = lava;
        DataManager.player.AddClick(1, Vector3.zero);
        Assert.Equal(gain, Moss.TotalGemsOwned);
    }

    [Theory]
    [InlineData(0.44f, LavaStatus.Single, null)]
    [InlineData(0.46f, LavaStatus.Double, "Click Boost!")]
    [InlineData(0.85f, LavaStatus.Double, null)]
    [InlineData(0.9f, LavaStatus.Triple, "Ultra Click Boost!")]
    [InlineData(1.5f, LavaStatus.Triple, "Ultra Click Boost!")]
    public void LavaHeightSetsMultiplierAndBoostLabel(float height, LavaStatus expected, string label)
    {
        Start();
        List<string> labels = new List<string>();
        EventManager.ui_clickbonuslblEvent += (text, at, delay) => labels.Add(text);
        // Gravity is 0 so the lava does not sink while adjustlava runs, which would move it away
        // from the height under test.
        Moss.LavaGravity = 0f;
        float bottom = DataManager.DynData.LavaBottomBounds, span = DataManager.player.LavaScreenHeight;
        DataManager.DynData.LavaCurrentPosition = bottom + height * span;
        DataManager.player.adjustlava(false);
        Assert.Equal(expected, Moss.LavaMultiplier);
        Assert.Equal(label, labels.SingleOrDefault());
        Assert.True(DataManager.DynData.LavaCurrentPosition <= DataManager.DynData.LavaTopBounds);
    }

    [Theory]
    [InlineData(LavaStatus.Single, 99.7f, true)]
    [InlineData(LavaStatus.Double, 99.7f, false)]
    [InlineData(LavaStatus.Double, 99.75f, true)]
    [InlineData(LavaStatus.Triple, 99.75f, false)]
    public void PowerMeterFillsByLavaStepAndStartsDropsWhenFull(LavaStatus lava, float clicks, bool full)
    {
        Start();
        Moss.LavaMultiplier = lava;
        DataManager.player.PowerBarClicks = clicks;
        DataManager.player.AddClickToPowerMeter(true);
        Assert.Equal(full, DataManager.player.inSpecialDrop);
        float after = DataManager.player.PowerBarClicks;
        DataManager.player.AddClickToPowerMeter(true);
        // Once a drop has started, a further click leaves PowerBarClicks unchanged. A meter that
        // is not full keeps moving.
        Assert.Equal(full, DataManager.player.PowerBarClicks == after);
    }

    [Fact]
    public void UpgradeQuantityConditionRevealsHiddenUpgradeOnce()
    {
        Start();
        // Gives enough gems for three purchases of upgrade 102.
        Moss.TotalGemsOwned = 1000f;
        UpgradeDefinition blessing = DataManager.CoreData.Upgrades.Single(u => u.ID == 105);
        DataManager.player.PurchaseUpgrade(102);
        // One purchase moves upgrade 105 to ConditionOnly and the second makes it New. The third
        // adds no second copy and no second met-condition row.
        Assert.Equal(UpgradeStatus.ConditionOnly, blessing.UStatus);
        DataManager.player.PurchaseUpgrade(102);
        Assert.Equal(UpgradeStatus.New, blessing.UStatus);
        DataManager.player.PurchaseUpgrade(102);
        Assert.Single(DataManager.player.UpgradesSpecial, u => u.ID == 105);
        Assert.Single(Rows("select * from CoreMetConditions where upgradeID = 102 and CID = 1"));
    }
}
