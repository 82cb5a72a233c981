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
        Commands.Wait(6);
        GameManager.instance.playNextLevelClicked();
        Assert.Equal(1, MoPubAndroid.InterstitialsShown);
        GameManager.instance.playNextLevelClicked();
        Assert.Equal(1, MoPubAndroid.InterstitialsShown);
    }

    [Theory]
    [InlineData(false, 1, 1)]
    [InlineData(true, 5, 6)]
    public void Video_closed_unrewarded_opens_game_over_or_continues_the_bonus_without_pay(bool forBonus, int level, int expectedLevel)
    {
        Launch();
        GameManager.instance.LEVEL = level;
        Commands.Wait(5);
        UiManager ui = UiManager.instance;
        MoPubAndroid.CloseNextVideoUnrewarded = true;
        if (forBonus)
        {
            ui.showBonusLevelCompleted();
            ui.bonusVideoClicked();
        }
        else
        {
            ui.ShowOrHideGameOverPanelWithSecondChance(true);
            ui.secondChanceClicked();
        }
        Assert.Equal(expectedLevel, GameManager.instance.LEVEL);
        Assert.Equal(!forBonus, ui.gameOverPanel.activeSelf);
        Assert.False(ui.secondChanceButton.activeInHierarchy);
        Assert.False(ui.bonusCompletedPanel.activeSelf);
        Assert.NotEqual(GameState.INGAME, GameManager.instance.gameState);
        Assert.Equal(10, MarketManager.instance.userCoinCount);
    }

    [Fact]
    public void Game_over_offers_no_second_chance_while_no_rewarded_video_is_loaded()
    {
        Launch();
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
