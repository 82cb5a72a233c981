/*
 * Drives the adaptive difficulty checks directly: failures are reported with GameOver(level), and
 * LevelSuccess(level) returns the checkpoint verdict. The last test goes through the real
 * next-level click to see the chosen level system move. Every test switches the remote flag on or
 * off before launching.
 */
using Example;
using Xunit;

public class AdaptiveLevelsTests : GameTest
{
    /// <summary>
    /// At checkpoint 12, one failure gives Increase, three give None and four give Decrease. Four
    /// failures at level 9 give Increase, like a single one at 12, so those early failures do not
    /// reach the Decrease count. Level 8 and the inactive flag both give None.
    /// </summary>
    [Theory]
    [InlineData(false, 12, 0, 12, AdaptiveStatus.None)]
    [InlineData(true, 12, 0, 8, AdaptiveStatus.None)]
    [InlineData(true, 12, 1, 12, AdaptiveStatus.Increase)]
    [InlineData(true, 12, 3, 12, AdaptiveStatus.None)]
    [InlineData(true, 12, 4, 12, AdaptiveStatus.Decrease)]
    [InlineData(true, 9, 4, 12, AdaptiveStatus.Increase)]
    public void Checkpoint_result_follows_the_failures_counted_from_level_10(bool active, int failLevel, int failures, int level, AdaptiveStatus expected)
    {
        FirebaseController.AdaptiveActive = active;
        LaunchToReady();
        for (int i = 0; i < failures; i++)
        {
            AdaptiveLevels.Instance.GameOver(failLevel);
        }
        Assert.Equal(expected, AdaptiveLevels.Instance.LevelSuccess(level));
    }

    /// <summary>
    /// The four failures at 13 still count at 16 (Decrease). Level 14 decides nothing. Asking 16 a
    /// second time gives None, and 20 then sees no failures and gives Increase.
    /// </summary>
    [Fact]
    public void Failures_add_up_between_checkpoints_and_a_checkpoint_decides_once()
    {
        FirebaseController.AdaptiveActive = true;
        LaunchToReady();
        for (int i = 0; i < 4; i++)
        {
            AdaptiveLevels.Instance.GameOver(13);
        }
        Assert.Equal(AdaptiveStatus.None, AdaptiveLevels.Instance.LevelSuccess(14));
        Assert.Equal(AdaptiveStatus.Decrease, AdaptiveLevels.Instance.LevelSuccess(16));
        Assert.Equal(AdaptiveStatus.None, AdaptiveLevels.Instance.LevelSuccess(16));
        Assert.Equal(AdaptiveStatus.Increase, AdaptiveLevels.Instance.LevelSuccess(20));
    }

    /// <summary>
    /// From index 2 with no failures the index moves to 3, selecting system 16. Index 6 stays at 6
    /// with system 19. Index 0 with four failures stays at 0 with system 11.
    /// </summary>
    [Theory]
    [InlineData(2, 0, 3, 16)]
    [InlineData(6, 0, 6, 19)]
    [InlineData(0, 4, 0, 11)]
    public void Next_level_at_a_checkpoint_moves_the_system_within_the_adaptive_list(int index, int failures, int expectedIndex, int expectedSystem)
    {
        FirebaseController.AdaptiveActive = true;
        Launch();
        AdaptiveLevels.Instance.CurrentAdaptiveIndex = index;
        GameManager.instance.LEVEL = 14;
        for (int i = 0; i < failures; i++)
        {
            AdaptiveLevels.Instance.GameOver(14);
        }
        Commands.Wait(5);
        GameManager.instance.playNextLevelClicked();
        Assert.Equal(expectedIndex, AdaptiveLevels.Instance.CurrentAdaptiveIndex);
        Assert.Equal(expectedSystem, LevelManager.instance.SELECTED_LEVEL_SYSTEM_INDEX);
    }
}
