using System;
using System.IO;
using Example;
using Xunit;

public class RateUsTests : GameTest
{
    [Theory]
    [InlineData(-1, false, false)]
    [InlineData(0, true, false)]
    [InlineData(1, false, true)]
    public void Rate_us_shows_once_per_launch_and_after_a_relaunch_only_if_answered_later(int answer, bool again, bool storeOpened)
    {
        Launch();
        GameManager.instance.LEVEL = 8;
        Commands.Wait(5);
        GameManager.instance.restartLevelClicked();
        Assert.True(RateUsManager.instance.androidPopUp.activeSelf);
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            RateUsManager.instance.rateUsClicked(answer);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal(storeOpened, output.ToString().Contains("open url https://play.google.com/store/apps/details?id="));
        GameManager.instance.restartLevelClicked();
        Assert.False(RateUsManager.instance.androidPopUp.activeSelf);
        Relaunch();
        Commands.Wait(5);
        GameManager.instance.restartLevelClicked();
        Assert.Equal(again, RateUsManager.instance.androidPopUp.activeSelf);
    }
}
