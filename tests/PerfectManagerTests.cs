/*
 * Toggles boost and then drives PerfectManager through timed shoot and idle phases, checking the
 * fill, perfect mode and whether the player can be killed.
 */
using Example;
using Xunit;

public class PerfectManagerTests : GameTest
{
    /// <summary>
    /// With boost off, or on level 5, the meter stays empty. One second of shooting fills it to
    /// 0.4545, a 0.6 s pause drains it to 0.092, a 1.5 s pause empties it so a second shot refills
    /// it to 0.4545, and 2.3 s of shooting fills it and turns on perfect mode.
    /// </summary>
    [Theory]
    [InlineData(false, 1, 1, 0, 0, 0, false)]
    [InlineData(true, 5, 1, 0, 0, 0, false)]
    [InlineData(true, 1, 1, 0, 0, 0.4545, false)]
    [InlineData(true, 1, 1, 0.6, 0, 0.092, false)]
    [InlineData(true, 1, 1, 1.5, 1, 0.4545, false)]
    [InlineData(true, 1, 2.3, 0, 0, 1, true)]
    public void Meter_fills_while_shooting_drains_to_zero_when_idle_and_fires_when_full(bool boost, int level, double shoot, double idle, double shootAgain, double fill, bool perfect)
    {
        Launch();
        GameManager.instance.LEVEL = level;
        Commands.Wait(5);
        SettingsManager.instance.toggleForBoost.isOn = boost;
        SettingsManager.instance.toggleStateChangedInGeneralSettings();
        Commands.Wait(1);
        GameManager.instance.startGame();
        PerfectManager meter = PerfectManager.instance;
        meter.ShootStarted();
        Commands.Wait((float)shoot);
        meter.ShootFinished();
        Commands.Wait((float)idle);
        meter.ShootStarted();
        Commands.Wait((float)shootAgain);
        Assert.Equal(fill, meter.powerCircle.fillAmount, 2);
        Assert.Equal(perfect, meter.isInPerfecMode);
        Assert.Equal(!perfect, meter.canPlayerBeKilled());
    }
}
