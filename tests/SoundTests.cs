using System;
using System.IO;
using System.Linq;
using Example;
using Xunit;

public class SoundTests : GameTest
{
    [Fact]
    public void Hits_within_half_a_second_step_through_the_clips_and_a_pause_restarts_the_combo()
    {
        LaunchToReady();
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (float gap in new[] { 0f, 0.4f, 0.4f, 0f, 0f, 0.6f })
            {
                Commands.Wait(gap);
                SoundManager.instance.playSound();
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        string[] clips = output.ToString().Split('\n').Where(l => l.StartsWith("[sound]")).Select(l => l.Trim().Substring(8)).ToArray();
        Assert.Equal(new[] { "hit1", "hit2", "hit3", "hit4", "hit4", "hit1" }, clips);
    }
}
