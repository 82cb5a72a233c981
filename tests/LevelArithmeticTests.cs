/*
 * Sets a level number and checks how GameManager sorts it into bonus, map and normal levels and
 * the per-kind indexes it derives, with the Bonus3 flag moving the bonus interval. It also checks
 * that a bonus completion counts once per load and that stepping back stops at level 1.
 */
using Example;
using Xunit;

public class LevelArithmeticTests : GameTest
{
    [Theory]
    [InlineData(false, 7, false, false, 0, 0, 4, 5)]
    [InlineData(false, 9, false, true, 0, 1, 6, 7)]
    [InlineData(false, 10, true, false, 1, 1, 10, 12)]
    [InlineData(true, 7, false, true, 0, 1, 4, 5)]
    [InlineData(true, 8, true, false, 1, 1, 7, 9)]
    public void Level_kind_and_indexes_follow_the_bonus_interval(bool bonus3, int level, bool bonus, bool map, int bonusIndex, int mapIndex, int normalIndex, int obstacleIndex)
    {
        // With Bonus3 on, level 8 instead of level 10 is the bonus level and level 7 becomes a map
        // level, as the rows show.
        FirebaseController.Bonus3ModeActive = bonus3;
        LaunchToReady();
        GameManager game = GameManager.instance;
        game.LEVEL = level;
        Assert.Equal(bonus, game.isInBonusMode());
        Assert.Equal(map, game.isInMapMode());
        Assert.Equal(bonusIndex, game.getBonusExactIndex());
        Assert.Equal(mapIndex, game.getInMapModeExactIndex());
        Assert.Equal(normalIndex, game.getNormalLevelExactIndex());
        Assert.Equal(obstacleIndex, game.getObstacleNormalLevelExactIndex());
    }

    [Fact]
    public void Bonus_level_completes_once_until_the_level_loads_again()
    {
        Launch();
        GameManager game = GameManager.instance;
        game.LEVEL = 5;
        Commands.Wait(5);
        game.startGame();
        // The second completion with 6 must not overwrite the recorded 3; only restartLevelClicked
        // lets a completion count again.
        game.bonusLevelCompleted(3);
        game.bonusLevelCompleted(6);
        Assert.Equal(3, game.lastDestroyedDiamondCount);
        game.restartLevelClicked();
        game.bonusLevelCompleted(6);
        Assert.Equal(6, game.lastDestroyedDiamondCount);
    }

    [Theory]
    [InlineData(1, 1)]
    [InlineData(3, 2)]
    public void Previous_level_steps_back_but_not_below_1(int level, int expected)
    {
        Launch();
        GameManager.instance.LEVEL = level;
        Commands.Wait(5);
        GameManager.instance.playPreviousLevelButtonClicked();
        Assert.Equal(expected, GameManager.instance.LEVEL);
        Assert.Equal("LEVEL " + expected, GameManager.instance.levelText.text);
    }
}
