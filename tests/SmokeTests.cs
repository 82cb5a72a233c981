using Example;
using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void Launch_reaches_ready()
    {
        LaunchToReady();
        Assert.Equal(GameState.READY_FOR_SHOOT, GameManager.instance.gameState);
        Assert.Equal("LEVEL 1", GameManager.instance.levelText.text);
    }

    [Fact]
    public void Launch_reaches_ready_again()
    {
        LaunchToReady();
        Commands.Run("click GameManager.startGame");
        Commands.Hold(3);
        Assert.Equal(12, GameManager.instance.score);
        Assert.Equal(-1, LevelManager.instance.SELECTED_LEVEL_SYSTEM_INDEX);
        Assert.Equal(21, LevelManager.instance.wholeLevelList.Count);
    }
}
