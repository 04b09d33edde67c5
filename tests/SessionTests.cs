/*
 * Checks saving and loading, resets, menu movement, the news ticker and moving old JSON saves into
 * the SQLite database. Some tests edit the database or the save files between Game.Quit and Start
 * to mimic time away, old versions or missing fields, and then check what the next Start loads.
 * WriteOldSave fills the DRAGONS placeholder in OldSave and writes the installed-state file beside
 * it. Buy clicks a shop row by the name shown on screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Dragons.Definitions;
using UnityEngine;
using Xunit;

public class SessionTests : GameTest
{
    const string Options = "UI Root/PanelOptions/";
    const string News = "UI Root/NewsFlash/LabelNewsFlash";
    const string OldSave = "{\"p1\":1,\"p2\":2,\"p4\":100,\"p5\":6,\"p6\":4,\"p8\":1.25,\"p9\":5,\"p10\":[DRAGONS],"
        + "\"p11\":[{\"s1\":101,\"s2\":1,\"s3\":1,\"s5\":12,\"s6\":\"Available\",\"s7\":\"Green\"}],\"p12\":[],\"p13\":[],\"p14\":[],"
        + "\"p15\":[{\"g1\":1,\"g2\":1,\"g3\":\"Green\",\"g4\":\"GemGreen\"}],\"p16\":\"2020-01-01\",\"p17\":\"2019-06-01\",\"p18\":[]}";
    const string OldMoss = "{\"d1\":1,\"d4\":1,\"d7\":10,\"d8\":\"Moss\",\"d11\":1,\"d14\":1234,\"d21\":\"Young\",\"d22\":\"Green\",\"d25\":[0.4,0.9,0.3],\"d30\":\"Old moss.\"}";

    void Buy(string name)
    {
        // Finds the screen line for the row's name label, keeps the path up to its View object and
        // clicks it. First throws if the name is not listed.
        string line = Game.Screen().Split('\n').First(l => l.EndsWith("/View/Name: " + name));
        Run("click " + line.Substring(0, line.IndexOf("/Name: ")), "wait 1");
    }

    float Gems => DataManager.player.ReturnCurrentDragonGems();

    /// <summary>
    /// Creates the folder, since no game has run yet. It writes the old save with the given dragon
    /// list and a FreshInstallData with Installed set.
    /// </summary>
    void WriteOldSave(string dragons)
    {
        Directory.CreateDirectory(SaveFolder);
        File.WriteAllText(Path.Combine(SaveFolder, "GameState.data"), OldSave.Replace("DRAGONS", dragons));
        EasySerializer.SerializeObjectToFile(new FreshInstallData { Installed = true }, Path.Combine(SaveFolder, "FreshState.data"));
    }

    [Fact]
    public void SaveQuitAndResumeKeepsProgressAndAddsCappedOfflineGems()
    {
        Start();
        for (int i = 0; i < 5; i++) Run("click 01Dragon/Egg");
        Run("wait 1");
        Buy("Warm the Egg");
        for (int i = 0; i < 10; i++) Run("click 01Dragon/Egg");
        Run("wait 3", "click " + Options + "ButtonCheatGems", "click UI Root/MenuButtons/ButtonBuy", "wait 2");
        Buy("Moss Patch");
        Buy("Dragon Nap");
        Buy("Key Finder");
        // Zeroes TimeLastPlayed and waits 61 seconds. The value is then nonzero again, which shows
        // the game saves by itself during play.
        Rows("update CorePlayerDefinition set TimeLastPlayed='0'");
        Run("wait 61");
        Assert.NotEqual("0", Rows("select TimeLastPlayed from CorePlayerDefinition")[0][0]);

        Game.Quit();
        float before = Gems;
        long tenHours = TimeSpan.FromHours(10).Ticks;
        // Times are stored as text ticks, so they are cast to integer, moved back ten hours and
        // cast back to text.
        Rows("update CorePlayerDefinition set TimeLastPlayed = CAST(CAST(TimeLastPlayed AS INTEGER) - " + tenHours + " AS TEXT)");
        Rows("update CoreDragonDefinition set LastActive = CAST(CAST(LastActive AS INTEGER) - " + tenHours + " AS TEXT)");
        Start();
        Run("wait 1");
        // Ten hours away are credited only as the capped 7,200 gems. The range allows for the
        // one-second wait.
        Assert.Contains("ClickedLabel(Clone): +7,200", Game.Screen());
        Assert.InRange(Gems, before + 7200f, before + 7210f);
        Assert.Equal(1f, DataManager.player.TotalKeys);
        Assert.Equal(100f, DataManager.player.PowerBarClicksTotal);
        Assert.Contains("ListItem-001/View/Qty: x1", Game.Screen());
        // The upgrades, keys, power-bar total and GPO bought before quitting all come back after
        // the reload.
        Assert.Equal(new[] { 100, 101, 131 }, DataManager.player.UpgradesNormal.Select(u => u.ID).OrderBy(i => i));
        Assert.Equal(0.25f, DataManager.player.DragonsOwned[0].GPO);
    }

    [Fact]
    public void ResetAllDataAndPanicButtonBothStartAfresh()
    {
        Start();
        // Fills the meter until a special drop is running, so the reset has drop objects to
        // destroy.
        for (int i = 0; i < 600 && !DataManager.player.inSpecialDrop; i++)
            Run("click 01Dragon/Egg");
        Run("click " + Options + "ButtonCheatGems", "wait 1", "click UI Root/MenuButtons/ButtonReset", "wait 1");
        Assert.Equal("Are you sure you want to reset ALL data?", Text("UI Root/PanelModalConfirm/Message"));
        Run("click UI Root/PanelModalConfirm/Yes", "wait 3");
        Assert.Equal("0", Text("UI Root/HUD/LargeGemLabel"));
        Assert.Equal(0.0, Rows("select TotalGemsOwned from CoreDragonDefinition")[0][0]);
        // Two movies: the intro at Start and the intro again after the reset.
        Assert.Equal(2, Engine.PlayedMovies.Count);
        // Reads the private static gem-change event by reflection. No handler may target a
        // destroyed Unity object (one that compares false), so destroyed drops must have
        // unsubscribed.
        Delegate dropHandlers = (Delegate)typeof(EventManager).GetField("gp_changeGemEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.DoesNotContain(dropHandlers?.GetInvocationList() ?? new Delegate[0], h => h.Target is UnityEngine.Object o && !o);

        Run("click " + Options + "ButtonCheatGems", "wait 1", "click " + Options + "ButtonPanic", "wait 3");
        Assert.Equal(0f, Gems);
        Assert.Equal(0.0, Rows("select TotalGemsOwned from CoreDragonDefinition")[0][0]);
        // The panic button also clears the gems and plays the intro a third time.
        Assert.Equal(3, Engine.PlayedMovies.Count);
    }

    [Fact]
    public void MenusSlideInAndOutModalsOpenAndCloseEscapeQuits()
    {
        Start();
        // Each entry is "button:panel". A menu opens at y = -360 and closes back to y = -1036.
        foreach (string menu in new[] { "Buy:ShopUpgrade", "BuySpecial:ShopSpecial", "Options:Options", "Leaderboard:Leaderboard", "Invite:Invite", "AllDragons:AllDragons" })
        {
            string[] names = menu.Split(':');
            Transform panel = Game.Find("UI Root/Panel" + names[1]).transform;
            Run("click UI Root/MenuButtons/Button" + names[0], "wait 1");
            Assert.Equal(-360f, panel.localPosition.y);
            Run("click UI Root/MenuButtons/Button" + names[0], "wait 1");
            Assert.Equal(-1036f, panel.localPosition.y);
        }
        Run("click UI Root/PanelInvite/ButtonNativeShare");
        Assert.True(Shown("UI Root/PanelModalMessage"));
        Run("click UI Root/PanelModalMessage/Close", "click UI Root/PanelShopSpecial/ButtonTradeKeys");
        Assert.False(Shown("UI Root/PanelModalMessage"));
        Assert.True(Shown("UI Root/PanelModalPurchase"));
        // Escape with no modal open asks whether to quit, and No keeps the game running.
        Run("click UI Root/PanelModalPurchase/Close", "key Escape");
        Assert.False(Shown("UI Root/PanelModalPurchase"));
        Assert.Equal("Do you want to quit?", Text("UI Root/PanelModalConfirm/Message"));
        Run("click UI Root/PanelModalConfirm/No");
        Assert.False(Shown("UI Root/PanelModalConfirm"));
        Assert.False(Game.Ended);
        // CloseAll shuts the open menu, so the next Buy click opens the shop again instead of
        // closing it.
        Run("click UI Root/MenuButtons/ButtonBuy", "wait 1", "click UI Root/MenuButtons/ButtonCloseAll", "wait 1", "click UI Root/MenuButtons/ButtonBuy", "wait 1");
        Assert.Equal(-360f, Game.Find("UI Root/PanelShopUpgrade").transform.localPosition.y);
        Run("key Escape", "click UI Root/PanelModalConfirm/Yes");
        Assert.True(Game.Ended);
    }

    [Fact]
    public void NewsTickerShowsEachFlashThenSlidesOff()
    {
        Start();
        Run("click " + Options + "ButtonCheatGems", "wait 0.5");
        Assert.Equal("CHEATER!! Added 1,000,000 Gems!", Text(News));
        // After ten seconds the flash has slid off, and the next flash shows its own text.
        Run("wait 10");
        Assert.False(Shown(News));
        Run("click " + Options + "ButtonCheatKeys", "wait 0.5");
        Assert.Equal("CHEATER!! Added 10 Keys.", Text(News));
    }

    [Fact]
    public void WatchIntroAgainPlaysTheIntro()
    {
        Start();
        Run("click " + Options + "ButtonWatchIntro");
        // The intro is played once at Start and once more by the button.
        Assert.Equal(new[] { "intro.mp4", "intro.mp4" }, Engine.PlayedMovies);
    }

    [Fact]
    public void CheatButtonsAddGemsAndKeys()
    {
        Start();
        Run("click " + Options + "ButtonCheatGems", "click " + Options + "ButtonCheatKeys", "wait 1");
        Assert.Equal("1,000,000", Text("UI Root/HUD/LargeGemLabel"));
        Assert.Equal(1000000.0, Rows("select TotalGemsOwned from CoreDragonDefinition")[0][0]);
        Assert.Equal(10.0, Rows("select TotalKeys from CorePlayerDefinition")[0][0]);
    }

    [Fact]
    public void NativeShareWithoutInviteCodeSaysSo()
    {
        Start();
        Run("click UI Root/PanelInvite/ButtonNativeShare");
        Assert.Equal("You do not have an invite code.  Try again later.", Text("UI Root/PanelModalMessage/Message"));
    }

    [Fact]
    public void OldJsonSaveIsCarriedIntoDatabaseAndRestoreIsOfferedOnlyWithIt()
    {
        WriteOldSave(OldMoss);
        Start();
        Run("wait 1");
        // The gems, keys, upgrade count, dragon phase and upgrade quantity are read from the old
        // save into the database.
        Assert.Equal("1,235", Text("UI Root/HUD/LargeGemLabel"));
        Assert.Equal(new object[] { 2L, 4.0 }, Rows("select TotalUpgrades, TotalKeys from CorePlayerDefinition")[0]);
        Assert.Equal(new object[] { "Moss", 2L }, Rows("select Name, Phase from CoreDragonDefinition")[0]);
        Assert.Equal(1L, Rows("select QuantityOwned from UpgradesNormal where ID=101")[0][0]);
        Run("click " + Options + "ButtonRestoreOldGame");
        Assert.Equal("Are you sure you want to reset your game to before the update?", Text("UI Root/PanelModalConfirm/Message"));

        // Once the old save file is gone, the restore button is no longer offered after a restart.
        File.Delete(Path.Combine(SaveFolder, "GameState.data"));
        Restart();
        Assert.False(Shown(Options + "ButtonRestoreOldGame"));
    }

    [Fact]
    public void OldSaveWithoutTimesStartsTheClocksNow()
    {
        WriteOldSave(OldMoss);
        string save = Path.Combine(SaveFolder, "GameState.data");
        // Blanks both date strings in the old save. The next Start must then store the current UTC
        // ticks for both times.
        File.WriteAllText(save, File.ReadAllText(save).Replace("2020-01-01", "").Replace("2019-06-01", ""));
        Start();
        object[] times = Rows("select TimeLastPlayed, TimeStarted from CorePlayerDefinition")[0];
        Assert.All(times, t => Assert.InRange(long.Parse((string)t), DateTime.UtcNow.AddMinutes(-5).Ticks, DateTime.UtcNow.Ticks));
    }

    [Theory]
    [InlineData("0.5", true, true)]
    [InlineData("0", false, true)]
    [InlineData("1", false, false)]
    public void OlderSavedDataIsReplacedByNewerUpdateData(string version, bool dragonsReloaded, bool gameDataReloaded)
    {
        Start();
        Game.Quit();
        string data = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "data");
        // Copies the bundled data files with a changed version field and changed names, so it can
        // be seen whether the next Start replaced them. With "0.5" both files are reloaded. With
        // "0" only the game data is reloaded. With "1" neither is, and the changed names stay.
        File.WriteAllText(Path.Combine(SaveFolder, "DragonData.data"), File.ReadAllText(Path.Combine(data, "DragonList.json"))
            .Replace("\"dd1\": 1", "\"dd1\": " + version).Replace("\"Moss\"", "\"Old Moss\""));
        File.WriteAllText(Path.Combine(SaveFolder, "GameData.data"), File.ReadAllText(Path.Combine(data, "GameData.json"))
            .Replace("\"gd1\": 1", "\"gd1\": " + version).Replace("Warm the Egg", "Old Warm"));
        Start();
        Assert.Equal(dragonsReloaded ? "Moss" : "Old Moss", DataManager.Dragons.Dragons[0].Name);
        Assert.Equal(gameDataReloaded ? "Warm the Egg" : "Old Warm", DataManager.CoreData.Upgrades[0].Name);
        // The saved dragon file is rewritten with the bundled names only when the dragons were
        // reloaded.
        Assert.Equal(dragonsReloaded, File.ReadAllText(Path.Combine(SaveFolder, "DragonData.data")).Contains("\"Moss\""));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void OldSaveWithoutDragonsOrBehindDatabaseIsNotCarried(bool databaseFirst)
    {
        // One case writes an old save with an empty dragon list. The other writes a full old save
        // after a database already exists. Neither is carried over, so keys, phase and power-bar
        // values stay at their defaults.
        if (databaseFirst)
        {
            Start();
            Game.Quit();
        }
        WriteOldSave(databaseFirst ? OldMoss : "");
        Start();
        Assert.Equal(0f, DataManager.player.TotalKeys);
        Assert.Equal(DragonPhase.Egg, DataManager.player.DragonsOwned[0].Phase);
        Assert.Equal(new object[] { 0.0, 100.0, 5.0 }, Rows("select TotalKeys, PowerBarClicksTotal, PowerBarCoolDownTime from CorePlayerDefinition")[0]);
    }
}
