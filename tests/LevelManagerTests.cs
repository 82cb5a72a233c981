/*
 * Checks that getLevelInfo returns the stored entry for the current level and selected system, and
 * that it rewrites the selected index to one less than the system it used.
 */
using Xunit;

public class LevelManagerTests : GameTest
{
    [Theory]
    [InlineData(-1, false, 6, 0, 1)]
    [InlineData(-1, true, 34, 0, 18)]
    [InlineData(20, false, 2, 0, 1)]
    [InlineData(0, false, 7, 1, 5)]
    [InlineData(0, false, 44, 1, 18)]
    public void Level_info_is_picked_by_system_and_wrapped_index(int selected, bool longFirstSystem, int level, int system, int index)
    {
        LaunchToReady();
        LevelManager levels = LevelManager.instance;
        if (longFirstSystem)
        {
            // Copying the second system into the first makes the first one long enough that level
            // 34 stays in system 0 at index 18.
            levels.wholeLevelList[0] = levels.wholeLevelList[1];
        }
        levels.SELECTED_LEVEL_SYSTEM_INDEX = selected;
        GameManager.instance.LEVEL = level;
        Assert.Same(levels.wholeLevelList[system].levelList[index], levels.getLevelInfo());
        Assert.Equal(system - 1, levels.SELECTED_LEVEL_SYSTEM_INDEX);
    }
}
