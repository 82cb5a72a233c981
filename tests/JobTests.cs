/*
 * Plays each feature end to end: it launches the scene, feeds it the text commands click, hold,
 * wait and set, and reads back scene objects, PlayerPrefs and the recorded analytics, ad and store
 * calls. The helpers turn time into conditions. WaitFor steps the clock a frame at a time, and
 * ObstacleInFront, WaitForGap and HitObstacle use the obstacle ring's angles so a hold starts just
 * before a gap or an obstacle. Ready launches at a chosen level and blocks until shooting is
 * possible, which most tests need before their first click.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>One test per job of the game, each played through the example's scene and commands.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Read on every access, so after Relaunch it follows whatever GameManager.instance then holds
    /// instead of a cached object.
    /// </summary>
    static GameManager Game => GameManager.instance;

    /// <summary>
    /// The current stage changes as the player flies on, so it is looked up each time too.
    /// </summary>
    static BlockController Stage => Game.getCurrentBlockController();

    /// <summary>
    /// First scene component of type T. Because First is used, it throws when there is none.
    /// </summary>
    static T Find<T>() => Scene.Components.OfType<T>().First();

    /// <summary>
    /// Each string is one command, run in order, such as "hold 0.5" or "click
    /// GameManager.startGame".
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    /// <summary>
    /// The level and the optional FirebaseController flag, given by name and set to true, are
    /// applied right after Launch and before any waiting. Then the 5 s intro runs, and the method
    /// waits until the game accepts shots.
    /// </summary>
    void Ready(int level, string remote = null)
    {
        Launch();
        Game.LEVEL = level;
        if (remote != null)
        {
            Commands.Set("FirebaseController." + remote, "true");
        }
        Commands.Wait(5);
        WaitFor(() => Game.gameState == GameState.READY_FOR_SHOOT);
    }

    /// <summary>
    /// Steps 1/60 s at a time for at most 900 steps (15 s of game time). When the condition never
    /// holds it returns quietly, and the asserts that follow report the failure.
    /// </summary>
    static void WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 900 && !condition(); i++)
        {
            Commands.Wait(1 / 60f);
        }
    }

    /// <summary>
    /// True when any active obstacle piece lies within 8 degrees of z angle 0, the angle the
    /// helpers below treat as the front.
    /// </summary>
    static bool ObstacleInFront() => Stage.outerCircle.transform.Cast<Transform>()
        .Any(p => p.gameObject.activeInHierarchy && Mathf.Abs(Mathf.DeltaAngle(p.eulerAngles.z, 0)) <= 8);

    /// <summary>Waits until the obstacles have just passed the front: the open half follows.</summary>
    static void WaitForGap()
    {
        // Waiting for an obstacle first means the gap found is the one just behind it, not a gap
        // already partly passed.
        WaitFor(ObstacleInFront);
        WaitFor(() => !ObstacleInFront());
    }

    /// <summary>Waits until an obstacle comes round to the front, then holds: the first ball meets it.</summary>
    static void HitObstacle()
    {
        // Waiting for the front to clear first means the hold starts as an obstacle newly arrives,
        // not as one is leaving.
        WaitFor(() => !ObstacleInFront());
        WaitFor(ObstacleInFront);
        Commands.Hold(0.5f);
    }

    /// <summary>
    /// Counts parts by activeSelf, so the count does not depend on whether the ring itself is
    /// shown. A full ring counts 12.
    /// </summary>
    static int ActiveParts(Blocks ring) => ring.transform.Cast<Transform>().Count(p => p.gameObject.activeSelf);

    [Fact]
    public void Job01_Launch_animates_loading_then_turns_camera_and_fans_in_level_1()
    {
        Launch();
        LoadingPanel loading = Find<LoadingPanel>();
        // At 1.2 s the loading text shows two dots and some circle other than the first is lit.
        Commands.Wait(1.2f);
        Assert.Equal("Loading..", loading.loadingText.text);
        Assert.False(loading.circleList[0].enabled);
        Assert.Contains(loading.circleList, c => c.enabled);
        // At 3 s the game is in MENU and the camera is still 90 to 180 degrees from the x 270
        // rotation. By 5 s it has reached that rotation within 1 degree.
        Commands.Wait(1.8f);
        Assert.Equal(GameState.MENU, Game.gameState);
        Quaternion turned = Quaternion.Euler(270, 0, 0);
        Assert.InRange(Quaternion.Angle(turned, Player.instance.cameraContainer.rotation), 90, 180);
        Commands.Wait(2);
        // Unity's overloaded == treats a destroyed object as null, so this checks that the loading
        // panel was destroyed.
        Assert.True(loading == null);
        Assert.Equal(0, Quaternion.Angle(turned, Player.instance.cameraContainer.rotation), 1);
        Assert.Equal("LEVEL 1", Game.levelText.text);
        Assert.Equal(GameState.READY_FOR_SHOOT, Game.gameState);
        Assert.Equal(12, ActiveParts(Stage.innerCircle));
        ColorManager colors = ColorManager.instance;
        NormalLevelThemeMeta theme = colors.normalLevelThemes[0];
        // The inner parts alternate the first normal theme's materials: child 0 takes ic1 and
        // child 1 takes ic2.
        Assert.Same(theme.ic1Material, Stage.innerCircle.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Same(theme.ic2Material, Stage.innerCircle.transform.GetChild(1).GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Equal(theme.backgroundMeta.gradientTopColor, colors.backgroundMaterial.GetColor("_GradientTopColor"));
        Assert.Equal(theme.backgroundMeta.gradientBottomColor, colors.backgroundMaterial.GetColor("_GradientBottomColor"));
        Assert.Same(MarketManager.instance.marketItemsRoads[0].roadMaterial, colors.roadRenderer.sharedMaterial);
    }

    [Fact]
    public void Job02_Play_a_stage_breaks_one_part_per_hit_scoring_LEVEL_then_flies_to_the_next()
    {
        Ready(13);
        Run("click GameManager.startGame", "hold 0.55");
        Blocks inner = Stage.innerCircle;
        // Each hit breaks one of the 12 parts, so hits = 12 minus the remaining life. A 0.55 s
        // hold is expected to land 2 to 11 hits.
        int hits = 12 - inner.remainingLife;
        Assert.InRange(hits, 2, 11);
        Assert.Equal(inner.remainingLife, ActiveParts(inner));
        // Each break scores the level number. At level 13, 4 hits give 52, and the best score
        // follows at once. The explosion count equals the hits.
        Assert.Equal(13 * hits, Game.score);
        Assert.Equal(Game.score, PlayerPrefs.GetInt("BEST_SCORE"));
        Assert.Equal(hits, Exploder.Utils.ExploderSingleton.ExploderInstance.count);
        Assert.Contains(PBallPool.instance.activeBallList, b => b.GetComponent<Rigidbody>().velocity.z > 0);
        Assert.Contains(new[] { Game.gb.part1, Game.gb.part2 },
            p => p.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.name.StartsWith("blueIc"));
        // One more second breaks the whole ring and moves to stage 1.
        Run("hold 1");
        Assert.Equal(1, Game.currentStage);
        Assert.Equal(0, ActiveParts(inner));
        // After the 2 s flight the player sits exactly one stage spacing further along z, facing a
        // full ring.
        Run("wait 2");
        Assert.Equal(Game.spaceBetweenStages, Player.instance.transform.position.z, 0);
        Assert.Equal(GameState.INGAME, Game.gameState);
        Assert.Equal(12, ActiveParts(Stage.innerCircle));
        Run("hold 1.6");
        // Both stages of 12 parts at 13 points each: 13 × 24 = 312.
        Assert.Equal(13 * 24, Game.score);
        Run("click GameManager.restartLevelClicked");
        Assert.Equal(0, Game.score);
        // Restart zeroes the score, but the best score keeps 312.
        Assert.Equal("312", Game.bestScoreText.text);
    }

    [Fact]
    public void Job03_Finish_a_level_opens_the_panel_and_next_keeps_the_level_sends_try_count_and_shows_an_interstitial()
    {
        Ready(1);
        // Two 1.6 s holds with a 2 s flight between clear level 1. Three seconds later the
        // completed panel is open.
        Run("click GameManager.startGame", "hold 1.6", "wait 2", "hold 1.6", "wait 3");
        Assert.True(UiManager.instance.levelCompletedPanel.activeSelf);
        // The 18 s wait lets enough time pass since launch for an interstitial to be allowed on
        // the next-level click.
        Run("wait 18", "click GameManager.playNextLevelClicked");
        Assert.False(UiManager.instance.levelCompletedPanel.activeSelf);
        Assert.Equal(2, Game.LEVEL);
        // The try-count event for level 1 carries 1, since the level was finished on the first
        // try.
        Assert.Contains(("MyEvents:LEVELCOMPLETEDTRYCOUNT_1", 1f), GameAnalyticsSDK.GameAnalytics.DesignEvents);
        Assert.Equal(1, MoPubAndroid.InterstitialsShown);
        Run("wait 4");
        Assert.Equal(GameState.READY_FOR_SHOOT, Game.gameState);
        Assert.True(UiManager.instance.startPanel.activeSelf);
        Assert.Equal("LEVEL 2", Game.levelText.text);
        // Relaunch keeps the PlayerPrefs file, so level 2 comes back. Its first stage is the
        // second old stage, and going back to level 1 gives the first.
        Relaunch();
        Run("wait 5");
        Assert.Equal("LEVEL 2", Game.levelText.text);
        Assert.Same(LevelManager.instance.oldStages.stages[1], Game.getCurrentLevelInfo().stages[0]);
        Run("click GameManager.playPreviousLevelButtonClicked", "wait 1");
        Assert.Equal("LEVEL 1", Game.levelText.text);
        Assert.Same(LevelManager.instance.oldStages.stages[0], Game.getCurrentLevelInfo().stages[0]);
        // Relaunch cleared the ad counters, and stepping back a level shows no interstitial.
        Assert.Equal(0, MoPubAndroid.InterstitialsShown);
    }

    [Fact]
    public void Job04_Obstacle_hit_ends_the_game_with_second_chance_once_and_restart_replays_with_score_0()
    {
        Ready(4);
        Run("click GameManager.startGame");
        // Shooting right after an obstacle passes puts the first balls into the gap, so the score
        // rises before the deliberate hit.
        WaitForGap();
        Run("hold 0.5");
        Assert.True(Game.score > 0);
        // Hitting an obstacle sends the game to MENU, plays the wrong-shoot particles, clears the
        // balls and turns the camera more than 3 degrees off x 270.
        HitObstacle();
        Assert.Equal(GameState.MENU, Game.gameState);
        Assert.True(Game.wrongShootParticleSystem.isPlaying);
        Assert.Empty(BallPool.instance.activeBallList);
        Assert.NotEqual(0, Mathf.DeltaAngle(Player.instance.cameraContainer.eulerAngles.x, 270), 3);
        // The game-over panel appears only after a 1 s delay.
        Assert.False(UiManager.instance.gameOverPanel.activeSelf);
        Run("wait 1");
        Assert.True(UiManager.instance.gameOverPanel.activeSelf);
        Assert.True(UiManager.instance.secondChanceButton.activeSelf);
        // Second chance grants one reward and resumes INGAME. The next hit brings the panel back
        // without the button, so it is offered once per attempt.
        Run("click UiManager.secondChanceClicked");
        Assert.Equal(1, MoPubAndroid.RewardsGranted);
        Assert.False(UiManager.instance.gameOverPanel.activeSelf);
        Assert.Equal(GameState.INGAME, Game.gameState);
        Run("hold 0.5", "wait 1");
        Assert.True(UiManager.instance.gameOverPanel.activeSelf);
        Assert.False(UiManager.instance.secondChanceButton.activeSelf);
        // Restart zeroes the score but stays on level 4, and the next game over offers second
        // chance again.
        Run("click GameManager.restartLevelClicked");
        Assert.Equal(0, Game.score);
        Assert.False(UiManager.instance.gameOverPanel.activeSelf);
        Assert.Equal(4, Game.LEVEL);
        WaitFor(() => Game.gameState == GameState.READY_FOR_SHOOT);
        Run("click GameManager.startGame");
        HitObstacle();
        Run("wait 1");
        Assert.True(UiManager.instance.secondChanceButton.activeSelf);
        // A video closed without reward leaves the panel up, removes the button and keeps the game
        // in MENU.
        MoPubAndroid.CloseNextVideoUnrewarded = true;
        Run("click UiManager.secondChanceClicked");
        Assert.True(UiManager.instance.gameOverPanel.activeSelf);
        Assert.False(UiManager.instance.secondChanceButton.activeSelf);
        Assert.Equal(GameState.MENU, Game.gameState);
    }

    [Fact]
    public void Job05_Bonus_level_pays_coins_per_diamond_and_the_video_pays_again_before_the_next_level()
    {
        Ready(5);
        // Two seconds more bring up the bonus ring and its label.
        Run("wait 2");
        Blocks bonus = Stage.bonusCircle;
        Assert.True(bonus.gameObject.activeInHierarchy);
        Assert.True(UiManager.instance.bonusText.gameObject.activeSelf);
        // Child i of the 36-part bonus ring shows its diamond exactly when i is in the stage
        // info's diamond indexes.
        Assert.Equal(Game.getBonusStageInfo().diamondIndexes,
            Enumerable.Range(0, 36).Where(i => bonus.transform.GetChild(i).GetChild(0).gameObject.activeSelf));
        Run("click GameManager.startGame");
        CoinCollectAnimationController coins = CoinCollectAnimationController.instance;
        // Holds in 0.1 s steps, for up to 6 s, until the coin count leaves the starting 10,
        // meaning the first diamond broke.
        for (int i = 0; i < 60 && MarketManager.instance.userCoinCount == 10; i++)
        {
            Commands.Hold(0.1f);
        }
        // The flying coin is visible at first. 0.6 s later it is hidden and rests on the gold
        // counter's position.
        Assert.True(coins.coin.gameObject.activeSelf);
        Run("wait 0.6");
        Assert.False(coins.coin.gameObject.activeSelf);
        Assert.Equal(coins.goldCounter.position, coins.coin.position);
        Run("hold 4", "wait 3");
        int diamonds = bonus.destroyedDiamondCount;
        Assert.True(UiManager.instance.bonusCompletedPanel.activeSelf);
        // Six diamonds at 5 coins each: the panel shows 30 and the balance is 10 + 30 = 40. The
        // video pays the same again, 10 + 60 = 70, and moves on to level 6.
        Assert.Equal(6, diamonds);
        Assert.Equal((diamonds * 5).ToString(), UiManager.instance.bonusDiamondCountText.text);
        Assert.Equal(10 + diamonds * 5, MarketManager.instance.userCoinCount);
        Run("click UiManager.bonusVideoClicked");
        Assert.Equal(10 + diamonds * 10, MarketManager.instance.userCoinCount);
        Assert.False(UiManager.instance.bonusCompletedPanel.activeSelf);
        Assert.Equal(6, Game.LEVEL);
    }

    [Fact]
    public void Job06_Map_level_uses_the_map_ring_texture_and_theme()
    {
        Ready(4);
        BlockController stage = Stage;
        MapLevelThemeMeta theme = ColorManager.instance.mapLevelThemes[0];
        // Level 4 uses the map slice mesh for the inner ring and hides the normal one. Every part
        // shares mapLevelMaterial.
        Assert.Same(stage.innerCircle_slice_mesh_map, stage.innerCircle);
        Assert.False(stage.innerCircle_slice_mesh_normal.gameObject.activeSelf);
        Assert.All(stage.innerCircle.transform.Cast<Transform>(),
            p => Assert.Same(stage.mapLevelMaterial, p.GetComponent<MeshRenderer>().sharedMaterial));
        // The first map theme's texture drives both the fill texture and the imitator material.
        // Its obstacle material goes on halka.
        Assert.Same(theme.levelTexture, stage.mapLevelMaterial.GetTexture("_FillTex"));
        Assert.Same(theme.levelTexture, stage.mapLevelImitatorMaterial.mainTexture);
        Assert.Same(theme.obstacleMaterial, stage.halka.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Equal(theme.backgroundMeta.gradientTopColor, ColorManager.instance.backgroundMaterial.GetColor("_GradientTopColor"));
        Assert.Same(MarketManager.instance.marketItemsRoads[0].roadMaterial, ColorManager.instance.roadRenderer.sharedMaterial);
    }

    [Fact]
    public void Job07_Paint_mode_fills_hit_parts_with_splashes_then_gives_them_the_imitator_material()
    {
        Ready(1, "PaintModeActive");
        // While the paint flag is on, paint balls are shot and the normal ball pool stays empty.
        Run("click GameManager.startGame", "hold 0.35");
        Assert.NotEmpty(PaintBallPool.instance.activeBallList);
        Assert.Empty(BallPool.instance.activeBallList);
        Run("hold 0.1");
        Blocks inner = Stage.innerCircle;
        // After 0.1 s more, the first part is partly filled, strictly between 0.05 and 0.95, and
        // splashes are playing.
        float fill = inner.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_FillAmount");
        Assert.InRange(fill, 0.05f, 0.95f);
        Assert.Contains(SplashParticleManager.instance.splashParticles, s => s.isPlaying);
        // Once the stage is cleared the parts stay active instead of breaking. They take the theme
        // materials, even children ic1 and odd children ic2.
        Run("hold 1.5", "wait 1");
        Assert.Equal(1, Game.currentStage);
        Assert.Equal(12, ActiveParts(inner));
        NormalLevelThemeMeta theme = ColorManager.instance.normalLevelThemes[0];
        Assert.All(Enumerable.Range(0, 12), i => Assert.Same(i % 2 == 0 ? theme.ic1Material : theme.ic2Material,
            inner.transform.GetChild(i).GetComponent<MeshRenderer>().sharedMaterial));
    }

    [Fact]
    public void Job08_Booster_meter_fills_while_shooting_then_freezes_the_obstacles_and_returns_to_normal()
    {
        Ready(4);
        PerfectManager perfect = PerfectManager.instance;
        // Switching the booster toggle on shows the power indicator.
        Run("set SettingsManager.toggleForBoost.isOn true", "click SettingsManager.toggleStateChangedInGeneralSettings", "wait 0.5");
        Assert.True(perfect.powerOnGUIShowingTransform.gameObject.activeSelf);
        // Starting just after an obstacle passes lets 1.5 s of shooting clear stage 0 without a
        // hit. The meter ends between 0.4 and 0.9.
        WaitForGap();
        Run("click GameManager.startGame", "hold 1.5");
        Assert.Equal(1, Game.currentStage);
        Assert.InRange(perfect.powerCircle.fillAmount, 0.4f, 0.9f);
        WaitFor(() => Game.gameState == GameState.INGAME);
        Blocks obstacles = Stage.outerCircle;
        // Another 1.2 s fills the meter. Perfect mode is on, the obstacles stop rotating and the
        // player cannot be killed.
        Run("hold 1.2");
        Assert.True(perfect.isInPerfecMode);
        Assert.False(obstacles.canRotate);
        Assert.False(perfect.canPlayerBeKilled());
        Run("wait 0.5");
        // Half a second later the first obstacle part is fully filled (_FillAmount 1). Two seconds
        // after that the meter is back to 0 and the player can be killed again.
        Assert.Equal(1f, obstacles.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_FillAmount"));
        Run("wait 2");
        Assert.False(perfect.isInPerfecMode);
        Assert.Equal(0f, perfect.powerCircle.fillAmount);
        Assert.True(perfect.canPlayerBeKilled());
    }

    [Theory]
    [InlineData(1, 0, 14)]
    [InlineData(4, 1, 11)]
    public void Job09_Adaptive_checkpoint_moves_to_a_harder_system_on_few_failures_and_an_easier_one_on_many(int failures, int index, int expectedSystem)
    {
        // The failures come preset through the LevelGameOverCount pref instead of GameOver calls.
        // They, the index and the remote flag are all set before the wait.
        Launch();
        Game.LEVEL = 14;
        AdaptiveLevels.Instance.CurrentAdaptiveIndex = index;
        PlayerPrefs.SetInt("LevelGameOverCount", failures);
        Commands.Set("FirebaseController.AdaptiveActive", "true");
        Commands.Wait(5);
        WaitFor(() => Game.gameState == GameState.READY_FOR_SHOOT);
        // At launch, index 0 selects system 11 and index 1 selects system 14.
        Assert.Equal(index == 0 ? 11 : 14, LevelManager.instance.SELECTED_LEVEL_SYSTEM_INDEX);
        int stages = Game.getCurrentLevelInfo().stages.Count;
        Run("click GameManager.startGame");
        // For each stage the test waits for INGAME, triggers perfect mode and holds 1.5 s, so
        // obstacles cannot end the run.
        for (int i = 0; i < stages; i++)
        {
            WaitFor(() => Game.gameState == GameState.INGAME);
            Run("click PerfectManager.willBeRemovedPerfectButtonActivator", "hold 1.5");
        }
        Run("wait 3");
        Assert.True(UiManager.instance.levelCompletedPanel.activeSelf);
        Run("click GameManager.playNextLevelClicked");
        // One failure from index 0 leads to system 14, and four failures from index 1 lead to
        // system 11. The level becomes 15 either way.
        Assert.Equal(expectedSystem, LevelManager.instance.SELECTED_LEVEL_SYSTEM_INDEX);
        Assert.Equal(15, Game.LEVEL);
    }

    [Fact]
    public void Job10_Level_systems_pick_stages_by_system_and_index_wrap_and_chain_in_endless_mode()
    {
        Launch();
        Commands.Set("Values.LevelGroupID", "0");
        Commands.Wait(5);
        LevelManager levels = LevelManager.instance;
        // There are 21 level systems. System 0's levels list every old stage twice in a row: old
        // stages a, b give a, a, b, b.
        Assert.Equal(21, levels.wholeLevelList.Count);
        Assert.Equal(levels.oldStages.stages.SelectMany(s => new[] { s, s }), levels.wholeLevelList[0].levelList.SelectMany(l => l.stages));
        Assert.Equal(new[] { levels.easyStages.stages[0], levels.easyStages.stages[1] }, Game.getCurrentLevelInfo().stages);
        // With system -1, custom level 6 loads, and its first stage is the second old stage.
        Run("set LevelManager.SELECTED_LEVEL_SYSTEM_INDEX -1", "set SettingsManager.customLevelInputField.text 6",
            "click SettingsManager.loadCustomLevel");
        Assert.Same(levels.oldStages.stages[1], Game.getCurrentLevelInfo().stages[0]);
        // Endless mode makes the current level chain every stage of system 0's levels in order.
        Run("set SettingsManager.endlessLevelToggle.isOn true", "click SettingsManager.endlessLevelStateChanged", "wait 1");
        Assert.Equal(levels.wholeLevelList[0].levelList.SelectMany(l => l.stages), Game.getCurrentLevelInfo().stages);
        Assert.Equal(GameState.READY_FOR_SHOOT, Game.gameState);
    }

    [Fact]
    public void Job11_Shop_buys_affordable_items_which_get_selected_and_drive_ball_skin_and_road()
    {
        Ready(1);
        MarketManager market = MarketManager.instance;
        MarketItem egg = market.marketItemsCharacters[1];
        MarketItem expensive = market.marketItemsCharacters[2];
        MarketItem road = market.marketItemsRoads[1];
        // The player starts with 10 coins and 2 of 6 items owned.
        Assert.Equal(10, market.userCoinCount);
        Assert.Equal("2/6", market.progressText.text);
        // Item #2 costs more than 10, so it stays locked and the coins are unchanged. Item #1
        // takes all 10, is selected, shows its model and lifts progress to 3/6 = 0.5.
        Run("click MarketItem#2.BuyWithCoin");
        Assert.Equal(LockState.locked, expensive.lockState);
        Assert.Equal(10, market.userCoinCount);
        Run("click MarketItem#1.BuyWithCoin");
        Assert.Equal(0, market.userCoinCount);
        Assert.Equal("0", market.goldText.text);
        Assert.Same(egg, market.selectedCharacter);
        Assert.True(egg.selectedImage.activeSelf);
        Assert.True(egg.charModel.activeSelf);
        Assert.False(market.marketItemsCharacters[0].charModel.activeSelf);
        Assert.Equal("3/6", market.progressText.text);
        Assert.Equal(0.5f, market.progressBar.fillAmount);
        // The pooled balls are rebuilt with the new skin's name.
        Assert.StartsWith("ball_EGG", BallPool.instance.inactiveBallList[0].name);
        // The market marker is hidden at 0 coins and appears once money is added.
        Assert.False(market.marketButtonMarker.activeSelf);
        Run("click SettingsManager.getMoneyClicked");
        Assert.True(market.marketButtonMarker.activeSelf);
        // Buying road #4 (roads[1]) applies it at once. #3 selects roads[0] again, and #4 is
        // reselected before the relaunch, which restores both choices.
        Run("click MarketItem#4.BuyWithCoin");
        Assert.Same(road.roadMaterial, ColorManager.instance.roadRenderer.sharedMaterial);
        Run("click MarketItem#3.SelectRoad");
        Assert.Same(market.marketItemsRoads[0].roadMaterial, ColorManager.instance.roadRenderer.sharedMaterial);
        Run("click MarketItem#4.SelectRoad");
        Relaunch();
        Run("wait 5");
        Assert.Same(MarketManager.instance.marketItemsCharacters[1], MarketManager.instance.selectedCharacter);
        Assert.Same(MarketManager.instance.marketItemsRoads[1].roadMaterial, ColorManager.instance.roadRenderer.sharedMaterial);
    }

    [Fact]
    public void Job12_No_ads_purchase_changes_nothing_unpaid_and_when_paid_removes_banner_button_and_interstitials()
    {
        Ready(1);
        Assert.True(MoPubAndroid.BannerShown);
        // The unpaid attempt counts as failed and changes nothing: no NoAds, and the banner and
        // button stay.
        Run("click Purchaser.BuyNoAds");
        Assert.Equal(1, UnityPurchasing.FailedPurchases);
        Assert.False(Values.NoAds);
        Assert.True(MoPubAndroid.BannerShown);
        Assert.True(UiManager.instance.noAdsButton.activeSelf);
        // After a paid purchase the NoAds flag is set, the banner is gone and the button is
        // hidden.
        UnityPurchasing.PayNextPurchaseForTest();
        Run("click Purchaser.BuyNoAds");
        Assert.Equal(1, UnityPurchasing.PaidPurchases);
        Assert.True(Values.NoAds);
        Assert.False(MoPubAndroid.BannerShown);
        Assert.False(UiManager.instance.noAdsButton.activeSelf);
        // Restoring after the paid purchase prints no line tagged [store].
        string restore = Capture(() => Run("click Purchaser.RestorePurchases"));
        Assert.DoesNotContain("[store]", restore);
        // Thirty seconds pass before the restart, and NoAds still shows no interstitial.
        Run("wait 30", "click GameManager.restartLevelClicked");
        Assert.Equal(0, MoPubAndroid.InterstitialsShown);
    }

    [Fact]
    public void Job13_Analytics_tracks_opens_try_counts_pauses_and_ads()
    {
        Launch();
        // Pausing during the first session's level 1 sends FirstTimeOpened and
        // FIRST_GAME_LEFT_AT_LEVEL_1 to both analytics services.
        Run("wait 2", "pause on");
        Assert.Contains(("MyEvents:FirstTimeOpened", 1f), GameAnalyticsSDK.GameAnalytics.DesignEvents);
        Assert.Contains(Facebook.Unity.FB.LoggedEvents, e => e.Name == "FirstTimeOpened");
        Assert.Contains(("MyEvents:FIRST_GAME_LEFT_AT_LEVEL_1", 1f), GameAnalyticsSDK.GameAnalytics.DesignEvents);
        // Restart, then next: level 1 is completed on the second try, so its try count is 2.
        // ClickNextAd makes the interstitial count as clicked too.
        Run("wait 30", "set MoPubAndroid.ClickNextAd true", "click GameManager.restartLevelClicked", "click GameManager.playNextLevelClicked");
        Assert.Contains(("MyEvents:LEVELCOMPLETEDTRYCOUNT_1", 2f), GameAnalyticsSDK.GameAnalytics.DesignEvents);
        Assert.Contains(("LevelCompletedTryCount_1", (float?)2f), Facebook.Unity.FB.LoggedEvents);
        Assert.Contains("INTERSTITIAL_SHOWN_EVENT_TOKEN", com.adjust.sdk.Adjust.TrackedEvents);
        Assert.Contains("INTERSTITIAL_CLICKED_EVENT_TOKEN", com.adjust.sdk.Adjust.TrackedEvents);
        // The bonus video click is tracked the same way for the rewarded ad, and it moves the game
        // on a level.
        Run("set MoPubAndroid.ClickNextAd true", "click UiManager.bonusVideoClicked");
        Assert.Contains("REWARDED_SHOWN_EVENT_TOKEN", com.adjust.sdk.Adjust.TrackedEvents);
        Assert.Contains("REWARDED_CLICKED_EVENT_TOKEN", com.adjust.sdk.Adjust.TrackedEvents);
        // After relaunch the open event names level 3 (1 → 2 by next, 2 → 3 by the video), and
        // FirstTimeOpened is not sent again.
        Relaunch();
        Run("wait 2");
        Assert.Contains(("MyEvents:SecondTimeOpenCurrentLevel_3", 1f), GameAnalyticsSDK.GameAnalytics.DesignEvents);
        Assert.DoesNotContain(GameAnalyticsSDK.GameAnalytics.DesignEvents, e => e.Name == "MyEvents:FirstTimeOpened");
    }

    [Fact]
    public void Job14_Tester_settings_move_the_camera_recolour_load_levels_toggle_displays_and_money()
    {
        Ready(1);
        SettingsManager settings = SettingsManager.instance;
        Transform camera = Player.instance.cameraContainer;
        // Tab 4 opens the camera panel and closes the colour panel. The z field shows the camera z
        // to two decimals.
        Run("click SettingsManager.showSettingsCanvas", "click SettingsManager.tabClicked 4");
        Assert.True(settings.cameraPanel.activeSelf);
        Assert.False(settings.colorPanel.activeSelf);
        Assert.Equal(camera.position.z.ToString("0.00"), settings.cameraZPositionInputField.text);
        // The typed values set y to 4 and z to -5 and tilt x to 60 degrees, while x is kept.
        Run("set SettingsManager.cameraYPositionInputField.text 4", "set SettingsManager.cameraZPositionInputField.text -5",
            "set SettingsManager.cameraDirectionInputField.text 60", "click SettingsManager.cameraValueChangedFromInputField");
        Assert.Equal(new Vector3(camera.position.x, 4, -5), camera.position);
        Assert.Equal(60, camera.localEulerAngles.x, 2);
        // Holding the increase button for 1 s raises y from 4 to about 6.
        Run("click SettingsManager.startIncreaseCameraYPos", "wait 1", "click SettingsManager.stopIncreaseCameraYPos");
        Assert.Equal(6, camera.position.y, 1);
        // The custom camera toggle shows the inner panel. Turning it off puts the camera back on
        // the player and zeroes the distance.
        Run("set SettingsManager.useCustomCameraToggle.isOn true", "click SettingsManager.useCustomCameraToggled");
        Assert.True(settings.cameraInnerPanel.activeSelf);
        Run("set SettingsManager.useCustomCameraToggle.isOn false", "click SettingsManager.useCustomCameraToggled");
        Assert.Equal(Player.instance.transform.position, camera.position);
        Assert.Equal(0, settings.cameraPlayerZDistance);

        // With the custom theme on, the picked green becomes the inner parts' fill colour.
        Run("set SettingsManager.customThemeToggle.isOn true", "click SettingsManager.customThemeToggled",
            "set SettingsManager.colorPicker.CurrentColor 0,1,0", "click SettingsManager.colorChangedForCurrentSelection");
        Assert.Same(settings.customIcMaterial, Stage.innerCircle.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Equal(Color.green, settings.customIcMaterial.GetColor("_FillColor"));
        // Dropdown entry 5 targets the orta rim colour and leaves the dis material's rim
        // unchanged.
        Run("set SettingsManager.dropDownMaterial.value 5", "click SettingsManager.currentSelectionChanged",
            "set SettingsManager.colorPicker.CurrentColor 0,0,1", "click SettingsManager.colorChangedForCurrentSelection");
        Assert.Equal(Color.blue, settings.customOrtaMaterial.GetColor("_RimColor"));
        Assert.NotEqual(Color.blue, settings.customDisMaterial.GetColor("_RimColor"));
        // With the custom background on, the picked red becomes the gradient top colour.
        Run("set SettingsManager.customBgToggle.isOn true", "click SettingsManager.customBgToggled",
            "set SettingsManager.colorPicker.CurrentColor 1,0,0", "click SettingsManager.colorChangedForCurrentSelection");
        Assert.Equal(Color.red, ColorManager.instance.backgroundMaterial.GetColor("_GradientTopColor"));

        Run("click SettingsManager.loadCustomLevel");
        Assert.Equal(1, Game.LEVEL);
        // Typing 3 and loading switches the level text to LEVEL 3.
        Run("set SettingsManager.customLevelInputField.text 3", "click SettingsManager.loadCustomLevel");
        Assert.Equal("LEVEL 3", Game.levelText.text);

        // Thickness 0.5 gives the stage a z scale of 0.6. Player slider 0 puts the player 0.5
        // below its base height.
        Run("set SettingsManager.toggleLeaveGlassesBroken.isOn true", "set SettingsManager.toggleShootWithCurve.isOn false",
            "click SettingsManager.toggleStateChangedInGeneralSettings",
            "set SettingsManager.sliderCyclinderThickness.value 0.5", "click SettingsManager.sliderCyclinderThicknessChanged",
            "set SettingsManager.sliderPlayerYPos.value 0", "click SettingsManager.sliderPlayerPositionChanged");
        Assert.True(settings.isLeavingGlassBroken);
        Assert.False(settings.isShootingWithCurve);
        Assert.Equal(0.6f, Stage.transform.localScale.z, 3);
        Assert.Equal(Player.instance.basePositionOfPlayer.y - 0.5f, Player.instance.transform.position.y, 3);

        // Each display toggle is named by its suffix. Turning them off hides the obstacles, halka,
        // the road, every player child and the level text's parent.
        foreach (string toggle in new[] { "Obstacles", "Halka", "Road", "Char", "UI" })
        {
            Commands.Set("SettingsManager.toggleForDisplay" + toggle + ".isOn", "false");
        }
        Run("click SettingsManager.toggleStateChangedInGeneral2Settings", "wait 1");
        Assert.False(Stage.outerCircle.gameObject.activeSelf);
        Assert.False(Stage.halka.activeSelf);
        Assert.False(ColorManager.instance.roadRenderer.gameObject.activeSelf);
        Assert.All(Player.instance.transform.Cast<Transform>(), c => Assert.False(c.gameObject.activeSelf));
        Assert.False(Game.levelText.transform.parent.gameObject.activeSelf);
        // Turning off the whole-cylinder toggle hides the stage itself.
        Run("set SettingsManager.toggleForDisplayWholeCyclinder.isOn false", "click SettingsManager.toggleStateChangedInGeneral2Settings");
        Assert.False(Stage.gameObject.activeSelf);

        Run("click SettingsManager.getMoneyClicked");
        // getMoney adds 500 to the 10 starting coins, giving 510. Reset brings the count to 0.
        Assert.Equal(510, MarketManager.instance.userCoinCount);
        Run("click SettingsManager.resetMoneyClicked");
        Assert.Equal(0, MarketManager.instance.userCoinCount);
    }

    [Fact]
    public void Job15_Sound_combo_steps_through_the_clips_resets_after_half_a_second_and_each_break_vibrates()
    {
        Ready(1);
        // During the first 0.9 s of holding the sounds run hit1, hit2, hit3, then hit4 for every
        // later break, 5 to 10 breaks in all, each with one vibrate.
        string first = Capture(() => Run("click GameManager.startGame", "hold 0.9"));
        Run("wait 0.6");
        // A 0.6 s pause, longer than half a second, resets the combo, so the next break plays
        // hit1.
        string second = Capture(() => Run("hold 0.4"));
        string[] sounds = Lines(first, "[sound] ");
        Assert.InRange(sounds.Length, 5, 10);
        Assert.Equal(Enumerable.Range(1, sounds.Length).Select(i => "hit" + Math.Min(i, 4)), sounds);
        Assert.Equal(sounds.Length, Lines(first, "[device] vibrate").Length);
        Assert.Equal("hit1", Lines(second, "[sound] ")[0]);
    }

    /// <summary>
    /// Keeps the lines that start with prefix and strips the prefix and whitespace: "[sound] hit2"
    /// gives "hit2".
    /// </summary>
    static string[] Lines(string output, string prefix) => output.Split('\n')
        .Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length).Trim()).ToArray();

    [Theory]
    [InlineData(-1, false, false)]
    [InlineData(0, true, false)]
    [InlineData(1, false, true)]
    public void Job16_Rate_us_shows_once_per_launch_from_level_8_and_answers_decide_the_next_launch(int answer, bool showsAgain, bool opensStore)
    {
        Ready(8);
        GameObject popup = RateUsManager.instance.androidPopUp;
        Run("click GameManager.restartLevelClicked");
        Assert.True(popup.activeSelf);
        // Answer -1 neither opens the store nor shows the popup next launch. Answer 0 shows it
        // next launch. Answer 1 opens the store page built from Application.identifier and does
        // not show it again.
        string output = Capture(() => Commands.Click("RateUsManager.rateUsClicked", answer.ToString()));
        Assert.False(popup.activeSelf);
        Assert.Equal(opensStore, output.Contains("[device] open url https://play.google.com/store/apps/details?id=" + Application.identifier));
        // The popup shows at most once per launch, so a second restart in the same launch brings
        // nothing.
        Run("click GameManager.restartLevelClicked");
        Assert.False(popup.activeSelf);
        Relaunch();
        Run("wait 5", "click GameManager.restartLevelClicked");
        Assert.Equal(showsAgain, RateUsManager.instance.androidPopUp.activeSelf);
    }

    [Fact]
    public void Job17_Decorations_drive_their_transforms_materials_and_roads()
    {
        Launch();
        Run("wait 0.3");
        // At 0.3 s the bounce sits near y 0.7 and the spinner at 27 degrees. The colour blue
        // channel, the float intensity and the UV offset are each near 0.15.
        Assert.Equal(0.7f, Find<Bounce>().transform.position.y, 1);
        Assert.Equal(27f, Find<SpinY>().transform.localEulerAngles.y, 0);
        Color glow = Find<ColorPropertyChange>().GetComponent<Renderer>().sharedMaterial.GetColor("_Color");
        Assert.Equal(0.15f, glow.b, 1);
        Assert.Equal(0.15f, Find<FloatPropertyChange>().GetComponent<Renderer>().sharedMaterial.GetFloat("_Intensity"), 1);
        Material sky = Find<SetGradientColors>().GetComponent<Renderer>().sharedMaterial;
        Assert.Equal(Color.yellow, sky.GetColor("_GradientBottomColor"));
        Material water = Find<UNOShaderUVAnimate>().GetComponent<Renderer>().sharedMaterial;
        Assert.Equal(0.15f, water.GetTextureOffset("_MainTex").x, 1);
        Assert.NotEqual(Matrix4x4.identity, water.GetMatrix("_RotationMatrix"));
        // In the first road sequence, the endless roads are hidden and the level roads are shown.
        RoadSequences roads = Find<RoadControlForControl>().roadsSequences[0];
        Assert.All(roads.roadsForEndless, r => Assert.False(r.activeSelf));
        Assert.All(roads.roadsForLevels, r => Assert.True(r.activeSelf));
        // currentVertCount is forced to 4 through reflection, and the private OnPopulateMesh is
        // invoked. Afterwards the count is 0, so the graphic adds no vertices.
        UnityEngine.UI.VertexHelper mesh = new UnityEngine.UI.VertexHelper();
        typeof(UnityEngine.UI.VertexHelper).GetProperty("currentVertCount").SetValue(mesh, 4);
        typeof(NonDrawingGraphic).GetMethod("OnPopulateMesh", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(Find<NonDrawingGraphic>(), new object[] { mesh });
        Assert.Equal(0, mesh.currentVertCount);
    }
}
