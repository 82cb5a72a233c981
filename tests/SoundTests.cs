/*
 * Plays hit sounds at set gaps and reads the logged clip names back from the captured output.
 */
using System;
using System.Linq;
using Example;
using Xunit;

public class SoundTests : GameTest
{
    [Fact]
    public void Hits_within_half_a_second_step_through_the_clips_and_a_pause_restarts_the_combo()
    {
        LaunchToReady();
        string output = Capture(() =>
        {
            foreach (float gap in new[] { 0f, 0.4f, 0.4f, 0f, 0f, 0.6f })
            {
                Commands.Wait(gap);
                SoundManager.instance.playSound();
            }
        });
        string[] clips = output.Split('\n').Where(l => l.StartsWith("[sound]")).Select(l => l.Trim().Substring(8)).ToArray();
        // Gaps under half a second step the clip up to hit4, where it stays; the 0.6 s pause
        // starts again at hit1.
        Assert.Equal(new[] { "hit1", "hit2", "hit3", "hit4", "hit4", "hit1" }, clips);
    }
}
