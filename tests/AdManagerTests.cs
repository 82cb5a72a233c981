/*
 * Checks the ad rules through the game's own click handlers: the interstitial cooldown taken from
 * the remote config, a bonus video closed without reward, and game over while no rewarded video
 * can load. Each test sets the ad or remote flags first, launches, waits for the scene, then
 * clicks and reads the ad counters, panels and coins.
 */
using Example;
using UnityEngine;
using Xunit;

public class AdManagerTests : GameTest
{
    [Fact]
    public void Interstitial_waits_for_the_remote_cooldown_from_launch_and_from_the_last_one()
    {
        FirebaseController.InterstitialCooldown = 10;
        LaunchToReady();
        GameManager.instance.playNextLevelClicked();
        Assert.Equal(0, MoPubAndroid.InterstitialsShown);
        // With a 10 s cooldown, the first click comes about 5 s after launch and shows nothing.
        // After 6 s more (about 11 s) an ad shows. The immediate third click is again inside 10 s
        // of that ad.
        Commands.Wait(6);
        GameManager.instance.playNextLevelClicked();
        Assert.Equal(1, MoPubAndroid.InterstitialsShown);
        GameManager.instance.playNextLevelClicked();
        Assert.Equal(1, MoPubAndroid.InterstitialsShown);
    }

    [Fact]
    public void Bonus_video_closed_unrewarded_continues_to_the_next_level_without_pay()
    {
        Launch();
        GameManager.instance.LEVEL = 5;
        Commands.Wait(5);
        UiManager ui = UiManager.instance;
        MoPubAndroid.CloseNextVideoUnrewarded = true;
        ui.showBonusLevelCompleted();
        ui.bonusVideoClicked();
        Assert.Equal(6, GameManager.instance.LEVEL);
        Assert.False(ui.gameOverPanel.activeSelf);
        Assert.False(ui.bonusCompletedPanel.activeSelf);
        // The count is still the starting 10 coins, so the unrewarded close paid nothing.
        Assert.Equal(10, MarketManager.instance.userCoinCount);
    }

    [Fact]
    public void Game_over_offers_no_second_chance_while_no_rewarded_video_is_loaded()
    {
        Launch();
        // With no network the test expects no rewarded video to load. Holding 2 s on level 2 ends
        // the game, and 1.5 s later the panel is up without the second-chance button.
        Application.internetReachability = NetworkReachability.NotReachable;
        GameManager.instance.LEVEL = 2;
        Commands.Wait(5);
        GameManager.instance.startGame();
        Commands.Hold(2);
        Commands.Wait(1.5f);
        Assert.True(UiManager.instance.gameOverPanel.activeSelf);
        Assert.False(UiManager.instance.secondChanceButton.activeSelf);
    }
}
