/*
 * Checks a first start: a starter dragon, option and state files on disk, and one played movie. It
 * then checks that egg clicks survive a restart with no movie and no second dragon, and that two
 * format errors are reported without ending the game.
 */
using System.IO;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FreshStartMakesStarterPlayerAndSecondStartBringsItBack()
    {
        Start();
        Assert.Equal("0", Text("UI Root/HUD/LargeGemLabel"));
        Assert.Equal("0 Per Second", Text("UI Root/HUD/SmallGemLabel"));
        Assert.Equal("Moss", Text("UI Root/PanelShopUpgrade/Title"));
        Assert.Single(UnityEngine.Engine.PlayedMovies);
        Assert.True(File.Exists(Path.Combine(SaveFolder, "GameOptions.data")));
        Assert.True(File.Exists(Path.Combine(SaveFolder, "FreshState.data")));
        Assert.Equal(1L, Rows("select CurrentDragon from CorePlayerDefinition")[0][0]);
        Assert.Equal("Moss", Rows("select Name from CoreDragonDefinition")[0][0]);

        Run("click 01Dragon/Egg", "click 01Dragon/Egg", "wait 1");
        Restart();
        Assert.Empty(UnityEngine.Engine.PlayedMovies);
        Assert.Equal("2", Text("UI Root/HUD/LargeGemLabel"));
        Assert.Single(Rows("select * from CoreDragonDefinition"));

        // Splitting the output on "correct format" gives one more piece than there are matches, so
        // two reports give three pieces.
        Assert.Equal(2, Run("wait", "click UI Root/HUD#x/LargeGemLabel").Split("correct format").Length - 1);
        Assert.False(Game.Ended);
    }
}
