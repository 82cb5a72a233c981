/*
 * Runs the level loop for a game of rotating circles: Start pools three block controllers, and
 * loadLevel places them along z, one per stage or a single one on bonus levels. Each frame, while
 * in play, it ticks the active balls, then the player and the current controller's circle. Ball
 * collisions compare each outer-circle child's predicted z angle with a narrow window around zero,
 * which leads to game over, a part being destroyed, or a bonus hit. Level and best score live in
 * PlayerPrefs, and the level number sets bonus and map mode through intervals that initGame takes
 * from remote config. Game state moves through MENU, INNER_CIRCLE_FANNING and INGAME, and
 * stageCompleted moves currentStage forward.
 */
using Facebook.Unity;
using System;

using Assets.AutoComplete.Scripts;

using DG.Tweening;
using Firebase.RemoteConfig;
using P2T;
using Security;
using Stores;

using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using static MapManager;

using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake so other classes such as GlassBreaker can reach this component statically.
	/// </summary>
	public static GameManager instance;
	/// <summary>
	/// fireBaseCheck resets this to false and then polls it once per second.
	/// </summary>
	public static bool isValueRetrieved;

	public GameObject blockControllPrefab_WithObstacles;

	public Text levelText;
	public Text scoreText;
	public Text bestScoreText;

	public Text gameOverBestScoreText;
	public Text gameOverScoreText;

	/// <summary>
	/// The z gap between stage controllers. The first stage sits 4.2 ahead of the player, and stage
	/// i sits i times this value further on, so stage 2 is at player z + 4.2 + 30.
	/// </summary>
	public float      spaceBetweenStages = 15;
	private bool      isInnerCircleFanning;
	private bool      shouldFanFirstInnerCircle          = true;
	/// <summary>
	/// Starts at 1 and goes up on each restart. playNextLevelClicked reports it for the level and
	/// then resets it to 1.
	/// </summary>
	private int       currentLevelTryCount               = 1;
	/// <summary>
	/// Set back to true on start, next level and restart, and cleared by secondChanceUsed.
	/// delayedGameOver offers the second-chance panel only while this is true.
	/// </summary>
	private bool      isSecondChanceAvailable            = true;
	/// <summary>
	/// The index in this list equals the stage index. Start fills it with three controllers, and
	/// doGenerationForEndlessSystem adds more.
	/// </summary>
	private List<BlockController> blockControllerList;
	public  GameObject            goldPrefab;
	public  LevelBonusMode        levelBonusMode;
	private LevelInfo             currentLevelInfo;
	public  int                   currentStage;
	[HideInInspector]
	public  int                   lastDestroyedDiamondCount;
	public  int                   bonusMultiplier;
	/// <summary>
	/// Holds the level whose bonus completion was already handled, so repeated calls are ignored.
	/// Loading a bonus level sets it back to 0.
	/// </summary>
	private int                   lastCompletedBonusLevel;

	[HideInInspector]
	public bool isCameraRotating = true;
	[HideInInspector]
	public Exploder.ExploderObject            exploder;
	public ParticleSystem                     wrongShootParticleSystem;
	public GlassBreaker gb;
	public Player       player;

	public int score { get; private set; }
	/// <summary>
	/// The default is 5, and initGame sets it to 4 or 5. The map interval is always kept one lower,
	/// so a map level comes just before each bonus level.
	/// </summary>
	private int bonusLevelInterval = 5;
	private int mapliLevelInterval = 4;

	public static bool PaintMode = false;

	/// <summary>
	/// Maps the adaptive index to a level system index: index 0 gives 11 and index 6 gives 19. With
	/// seven entries, the adaptive index must stay in 0..6.
	/// </summary>
	List<int> adaptiveList = new List<int>() {
		11, 14, 15, 16, 17, 18, 19
	};

	private void Awake() {
		instance               = this;
		gameState              = GameState.MENU;
		// Turns off the Unity logger, so the Debug.Log calls in this class print nothing.
		Debug.unityLogger.logEnabled = false;
	}

	private void Start() {
		// Started by name so that StopCoroutine with the same name in initGame can stop it.
		StartCoroutine("fireBaseCheck");
		exploder = Exploder.Utils.ExploderSingleton.ExploderInstance;
		tempBallList = new List<Ball>();
		possibleHitList = new List<GameObject>();
		gameState = GameState.MENU;
		score = 0;
		isSecondChanceAvailable = true;
		levelText.text = "LEVEL " + LEVEL;
		scoreText.text = string.Empty;
		bestScoreText.text = string.Empty + BEST_SCORE;
		Application.targetFrameRate = 60;

		blockControllerList = new List<BlockController>();
		// loadLevel uses one controller per stage by index, so a level with more stages than
		// pooled controllers needs the list grown first.
		for (int i = 0; i < 3; i++) {
			BlockController blockController = Instantiate(blockControllPrefab_WithObstacles).GetComponent<BlockController>();
			blockController.gameObject.SetActive(false);
			// Only these first three controllers get gold inserted.
			blockController.insertGolds(goldPrefab);
			blockControllerList.Add(blockController);
		}
	}

	private bool ballSwitch = true;
	private void initGame() {
		StopCoroutine("fireBaseCheck");

		// The remote flags are copied before the level system is chosen, because that choice reads
		// AdaptiveActiveStatus.
		Values.AdaptiveActiveStatus = FirebaseController.AdaptiveActive;
		Values.Bonus3ActiveStatus   = FirebaseController.Bonus3ModeActive;
		PaintMode = FirebaseController.PaintModeActive;
		AdManager.interstitialCooldown = FirebaseController.InterstitialCooldown;

		//Level systemleri initialize et.
		if (!Values.AdaptiveActiveStatus) {
			LevelManager.instance.SELECTED_LEVEL_SYSTEM_INDEX = Values.LevelGroupID;
		}
		else {
			LevelManager.instance.SELECTED_LEVEL_SYSTEM_INDEX = adaptiveList[AdaptiveLevels.Instance.CurrentAdaptiveIndex];
		}

		Debug.Log(" $$$ System has been started with Level System : " +
				  LevelManager.instance.SELECTED_LEVEL_SYSTEM_INDEX);
				  
		//3. bonus modu aktifse bonus seviyeleri interval'ını 4'e çek.
		if (Values.Bonus3ActiveStatus) {
			bonusLevelInterval = 4;
			// With interval 5, map levels are 4, 9, 14 and bonus levels 5, 10, 15. With interval 4
			// they are 3, 7, 11 and 4, 8, 12.
			mapliLevelInterval = bonusLevelInterval - 1;
		}
		else {
			bonusLevelInterval = 5;
			mapliLevelInterval = bonusLevelInterval - 1;
		}
		
		if (PaintMode) {
			PaintBallPool.instance.ChangeSelectedSkin(0);
		}
		
		// The camera intro ends by calling loadLevel(true).
		doCameraRotationAnimation(0.75f);
	}

	public void loadingFinnished() {
		initGame();
	}
	
	/// <summary>
	/// Polls up to five times, one second apart. Once the flag is seen as true, it applies
	/// LevelGroupID as the level system and the loop ends. initGame stops it early.
	/// </summary>
	private IEnumerator fireBaseCheck() {
		int maxTryCount = 5;
		int tryCount = 0;
		isValueRetrieved = false;
		while (!isValueRetrieved && tryCount < maxTryCount) {
			tryCount++;
			yield return new WaitForSeconds(1);
			Debug.Log("firebase check: " + Values.LevelGroupID);
			if (isValueRetrieved) {
				LevelManager.instance.SELECTED_LEVEL_SYSTEM_INDEX = Values.LevelGroupID;
			}
		} 
	}
	
	/// <summary>
	/// Goes back one level only when above level 1. Going through restart also counts as a retry.
	/// </summary>
	public void playPreviousLevelButtonClicked() {
		if (LEVEL > 1) {
			LEVEL--;
			restartLevelClicked();
		}
	}

	private List<Ball> tempBallList;
	private List<GameObject> possibleHitList;
	public GameState gameState;

	private void Update() {
		if (gameState == GameState.INGAME) {
			// The loop runs over a copy of the pool's active list. The state is checked again for
			// each ball, so once a ball's update leads to gameOver, which sets MENU, the rest are
			// skipped.
			tempBallList.Clear();
			// The paint pool is used in paint mode, except on bonus levels.
			if (PaintMode && !instance.isInBonusMode()) {
				tempBallList.AddRange(PaintBallPool.instance.activeBallList);
			}
			else {
				tempBallList.AddRange(BallPool.instance.activeBallList);
			}
			
			foreach (Ball ball in tempBallList) {
				if (gameState == GameState.INGAME) {
					ball.MyUpdate();
				}
			}
		}

		// The player and the current circle tick every frame, whatever the game state.
		player.MyUpdate();

		if (getCurrentBlockController() != null && getCurrentBlockController().gameObject.activeInHierarchy) {
			if (isInBonusMode()) {
				getCurrentBlockController().bonusCircle.MyUpdate();
			}
			else {
				getCurrentBlockController().outerCircle.MyUpdate();
			}
		}
	}

	/// <summary>
	/// Predicts each active outer child's z angle after this frame's rotation (speed × dt) and
	/// normalizes it to [0, 360). A child counts as a candidate when it sits within a small window
	/// around zero. For example, an angle of 355 plus a move of 3 gives 358, which is a candidate 2
	/// degrees away.
	/// </summary>
	public void CheckForCollision(float dt, Ball ball, Vector3 pos) {
		possibleHitList.Clear();
		if (getCurrentBlockController() != null) {
			if (isInBonusMode()) {
				Blocks outer = getCurrentBlockController().bonusCircle;
			
				float   move      = outer.speed * dt;

				float enMinAci = 999;
				int enMinAciIndex = 0;
				float enAci = 0;
			
				for (int i = outer.transform.childCount - 1; i >= 0; i--) {
					Transform child = outer.transform.GetChild(i);
					if (child.gameObject.activeInHierarchy) {
						float   val = child.transform.eulerAngles.z + move;
						// Adding 360 before the modulo brings negative sums back into range. For
						// example, 2 + (-5) = -3 becomes 357.
						val = (val + 360) % 360;
						// Bonus levels use a ±10° window. The candidate nearest zero is the one
						// chosen.
						if (val <= 10 || val >= 350) {
							possibleHitList.Add(child.gameObject);

							float teta = Mathf.Abs(val);
							float teta2 = Mathf.Abs(360 - val);
							enAci = Mathf.Min(teta2, teta);

							if (enAci < enMinAci) {
								enMinAci      = enAci;
								enMinAciIndex = possibleHitList.Count - 1;
							}
						}
					}
				}

				if (possibleHitList.Count > 0) {
					// Passes the closest candidate, along with whether its first child is active.
					outer.aPartIsDestroyed(ball, ball.transform.position.y, possibleHitList[enMinAciIndex], possibleHitList[enMinAciIndex].transform.GetChild(0).gameObject.activeInHierarchy);
				}
				// A fake ball is launched after every bonus shot, whether or not anything was hit.
				CreateFakeBallForGoForward(ball.transform.position);
			}
			else {
				// While the player cannot be killed, the outer circle is ignored and the inner
				// circle takes the hit directly.
				if (!PerfectManager.instance.canPlayerBeKilled()) {
					Blocks inner = getCurrentBlockController().innerCircle;
					//any block destroy
					inner.aPartIsDestroyed(ball, ball.transform.position.y, null, true);
					CreateFakeBallForGoForward(ball.transform.position);
					return;
				}

				Blocks innermost = getCurrentBlockController().innerCircle;
				Blocks outer     = getCurrentBlockController().outerCircle;
				
				float   move     = outer.speed * dt;

				float enMinAci   = 999;
				int   enMinAciIndex = 0;
				float enAci = 0;
				for (int i = outer.transform.childCount - 1; i >= 0; i--) {
					Transform child = outer.transform.GetChild(i);
					if (child.gameObject.activeInHierarchy) {
						float val = child.transform.eulerAngles.z + move;
						val = (val + 360) % 360;
						// Normal levels use a ±8° window. The break ends the scan at the first
						// match, counting down from the highest child index, so there is at most
						// one candidate.
						if (val <= 8 || val >= 352) {
							possibleHitList.Add(child.gameObject);

							float teta  = Mathf.Abs(val);
							float teta2 = Mathf.Abs(360 - val);
							enAci = Mathf.Min(teta2, teta);

							if (enAci < enMinAci) {
								enMinAci = enAci;
								enMinAciIndex = possibleHitList.Count - 1;
							}

							break;
						}
					}
				}
			
				// A candidate on the outer circle ends the game. Without one, the ball destroys a
				// part of the inner circle.
				if (possibleHitList.Count > 0 && PerfectManager.instance.canPlayerBeKilled()) {
					//Hit to outer circle, game over
					gameOver(outer, ball);
				}
				else {
					innermost.aPartIsDestroyed(ball, ball.transform.position.y, null, true);
					CreateFakeBallForGoForward(ball.transform.position);
				}
			}
		}
	}

	/// <summary>
	/// Skipped while the player is moving over the cylinder, and in paint mode outside bonus
	/// levels.
	/// </summary>
	private void CreateFakeBallForGoForward(Vector3 position) {
		if (player.isMovingOverCyclinder) return;
		if (PaintMode && !isInBonusMode()) return;
		PBall pBall = PBallPool.instance.getABall();
		pBall.GiveForce(position + new Vector3(0, 0, 0.25f), new Vector3(0, 20, 400), 3.5f);
	}

	private void doCameraRotationAnimation(float waitTime) {
		Player.instance.resetData();
		// The camera starts at (270, 0, 180) and tweens to (270, 0, 0) after waitTime. Loading
		// with isFirstTime set skips the ad and rate-us prompt.
		Player.instance.cameraContainer.localEulerAngles = new Vector3(270, 0, 180);
		Invoke("doCameraRotationAnimationThread", waitTime);
	}

	private void doCameraRotationAnimationThread() {
		Player.instance.cameraContainer.DORotate(new Vector3(270, 0, 0), 1, RotateMode.Fast)
		.OnComplete(() => {
			loadLevel(true);
		});
	}

	public void startGame() {
		SettingsPanel.instance.hideSettingsPanel();
		UiManager.instance.showGamePanel();
		// loadLevel leaves the state at INNER_CIRCLE_FANNING, and this call switches it to play.
		gameState              = GameState.INGAME;
		isSecondChanceAvailable = true;
	}

	public void playNextLevelClicked(bool shouldIncrementLevel = true) {
		isSecondChanceAvailable = true;
		shouldFanFirstInnerCircle = true;
		UiManager.instance.ShowLevelCompletedPanel(false);
		AnalyticsManager.instance.sendLevelTryCount(LEVEL, currentLevelTryCount);
		if (shouldIncrementLevel) {
			// The adaptive check runs before LEVEL is incremented, so it judges the level just
			// completed. Passing false replays the same level with its try count reset.
			CheckForAdaptive();
			LEVEL++;
		}

		currentLevelTryCount = 1;
		Player.instance.setPositionToBase();
		Player.instance.resetData();
		loadLevel();
	}

	public void restartLevelClicked() {
		isSecondChanceAvailable = true;
		// Keeps the level but resets the score and counts one more try.
		shouldFanFirstInnerCircle = false;
		score = 0;
		currentLevelTryCount++;
		Player.instance.setPositionToBase();
		UiManager.instance.ShowOrHideGameOverPanelWithSecondChance(false);
		loadLevel();
	}

	IEnumerator manualReset() {
		yield return new WaitForEndOfFrame();
		gb.reset();
	}

	/// <summary>
	/// The glass, explosion and reset effects run only outside paint mode or on bonus levels. The
	/// explosion sits at a random height between 1 and 1.25, 0.1 beyond the explosion point. Each
	/// hit adds the level number to the score, so on level 7 a hit adds 7.
	/// </summary>
	public void incrementScore(Blocks blocks, Ball ball, float yPos) {
		if (gameState == GameState.INGAME) {
			if (!PaintMode || PaintMode && isInBonusMode()) {
				gb.gameObject.SetActive(true);
				gb.startBreaking(blocks, ball);
				exploder.transform.position = new Vector3(0, Random.Range(1f, 1.25f), blocks.blockController.explosionPosition.position.z + 0.1f);
				exploder.ExplodeRadius();
				gb.reset();
			}

			score += LEVEL;
			scoreText.text = string.Empty + score;
			
			// A new best score is written straight to PlayerPrefs.
			if (score > BEST_SCORE) {
				BEST_SCORE = score;
				bestScoreText.text = string.Empty + BEST_SCORE;
			}
		}
	}

	public int getBonusExactIndex() {
		// The zero-based index among bonus levels. With interval 5, level 10 gives 10/5 - 1 = 1.
		return (LEVEL / (bonusLevelInterval))-1;
	}

	public int getInMapModeExactIndex() {
		// The zero-based index among map levels. With map interval 4, level 9 gives (9 - 4)/5 = 1.
		return (LEVEL - (mapliLevelInterval)) / (mapliLevelInterval + 1);
	}


	public int getNormalLevelExactIndex() {
		// Counts only the plain levels of each cycle. With interval 5, levels 1, 2, 3, 6, 7, 8 map
		// to 0 through 5.
		return (((bonusLevelInterval) - 2) * (LEVEL / (bonusLevelInterval))) + ((LEVEL - 1) % (bonusLevelInterval));
	}
	
	public int getObstacleNormalLevelExactIndex() {
		Debug.Log("getObstacleNormalLevelExactIndex: " + ((((bonusLevelInterval) - 1) * (LEVEL / (bonusLevelInterval))) + ((LEVEL - 1) % (bonusLevelInterval))));
		// Counts every non-bonus level, map levels included. With interval 5, levels 1 to 4 and 6
		// to 9 map to 0 through 7.
		return (((bonusLevelInterval) - 1) * (LEVEL / (bonusLevelInterval))) + ((LEVEL - 1) % (bonusLevelInterval));
	}

	public bool isInMapMode() {
		if (LEVEL >= mapliLevelInterval && ((LEVEL - mapliLevelInterval) % (mapliLevelInterval + 1)) == 0) {
			return true;
		}

		return false;
	}

	public void loadLevel(bool isFirstTime = false) {
		// On loads after the first, an interstitial is shown when allowed. Otherwise the rate-us
		// prompt appears from level 8 on.
		if (!isFirstTime) {
			if (AdManager.instance.canShowInterstitialAd()) {
				AdManager.instance.showInterstitial();
			}
			else if (LEVEL >= 8) {
				RateUsManager.instance.showRateUs();
			}
		}
		
		// Every load returns to MENU, clears both ball pools and sets the stage back to 0 before
		// the controllers are placed.
		gameState = GameState.MENU;
		BallPool.instance.deActiveAllBalls();
		if (PaintBallPool.instance != null) {
			PaintBallPool.instance.deActiveAllBalls();
		}
		
		SettingsPanel.instance.hideSettingsPanel();
		UiManager.instance.showOrHideLevelBars(true);
		UiManager.instance.hideBonusTextAnimation();
		PerfectManager.instance.reset();
		UiManager.instance.updateLevelText();

		ballSwitch = true;
		levelText.text = "LEVEL " + LEVEL;
		scoreText.text = string.Empty + score;
		bestScoreText.text = string.Empty + BEST_SCORE;
		currentStage = 0;
		lastDestroyedDiamondCount = 0;
		
		Player.instance.setPositionToBase();
		
		foreach (var blockController in blockControllerList) {
			blockController.gameObject.SetActive(false);
		}

		if (isInBonusMode()) {
			// A bonus level uses only the first controller, 4.2 ahead of the player.
			GameObject blockGO = blockControllerList[0].gameObject;
			blockGO.transform.position = new Vector3(0,0,Player.instance.transform.position.z+4.2f);
			BlockController blockController = blockGO.GetComponent<BlockController>();
			blockGO.SetActive(true);
			blockController.setInfo(1);
			gameState = GameState.INNER_CIRCLE_FANNING;
			blockController.startFanningInnerCircle();
			UiManager.instance.showOrHideLevelBars(false);
			lastCompletedBonusLevel = 0;
		}
		else {
			currentLevelInfo = LevelManager.instance.getLevelInfo();

			if (SettingsManager.instance != null) {
				if (SettingsManager.instance.endlessLevelToggle.isOn) {
					// Endless mode joins the stages of the first group's levels. The 95 limit is
					// checked before each level is added, so the total can go beyond 95.
					currentLevelInfo = new LevelInfo();
					currentLevelInfo.stages = new List<StageInfo>();
					for (int i = 0; i < LevelManager.instance.wholeLevelList[0].levelList.Count; i++) {
						if (currentLevelInfo.stages.Count >= 95) break;
						currentLevelInfo.stages.AddRange(LevelManager.instance.wholeLevelList[0].levelList[i].stages);
					}
				}
			}
			
			for (int i = 0; i < currentLevelInfo.stages.Count; i++) {
				GameObject blockGO = blockControllerList[i].gameObject;
				float z = 3;
				if(i>0) {
					z = spaceBetweenStages;
				}
				blockGO.transform.position = new Vector3(0, 0, Player.instance.transform.position.z+4.2f + z*i);
				BlockController blockController = blockGO.GetComponent<BlockController>();
				blockGO.SetActive(true);
				blockController.setInfo(i + 1);
				// Only the first stage starts fanning, and the state follows it.
				if (i == 0) {
					gameState = GameState.INNER_CIRCLE_FANNING;
					blockController.startFanningInnerCircle();
				}

				if (SettingsManager.instance != null) {
					blockController.halka.SetActive(SettingsManager.instance.toggleForDisplayHalka.isOn);
				}
			}
		
			UiManager.instance.setCurrentStage(currentStage, currentLevelInfo.stages.Count);
		}

		ColorManager.instance.arrangeBackgroundForLevel();
		ColorManager.instance.changeRoadForLevel();

		Player.instance.resetData();
		// The booster indicator shows only when boosters are active and the level is not a bonus
		// level.
		if (Values.BOOSTER_ACTIVE_STATUS) {
			PerfectManager.instance.powerOnGUIShowingTransform.gameObject.SetActive(!isInBonusMode());
		}
		else {
			PerfectManager.instance.powerOnGUIShowingTransform.gameObject.SetActive(false);
		}
		
		UiManager.instance.updateGameOverLevelText();
	}

	public BonusStageInfo getBonusStageInfo() {
		return levelBonusMode.levels[0];
	}

	public LevelInfo getCurrentLevelInfo() {
		return currentLevelInfo;
	}

	public int getCurrentStageBallCount() {
		if (isInBonusMode()) {
			return getBonusStageInfo().ballCount;
		}

		// Returns 0 once the stage index is past the last stage or there is no level info.
		if (currentLevelInfo != null && currentStage < currentLevelInfo.stages.Count) {
			return currentLevelInfo.stages[currentStage].stageBallCount;
		}

		return 0;
	}

	public void refreshAllMaterials() {
		foreach (BlockController blockController in blockControllerList) {
			blockController.refreshMaterials();
		}
	}

	public void showLevelCompleted() {
		hideAllCircles();
		UiManager.instance.ShowLevelCompletedPanel(true);
	}

	public void hideAllCircles() {
		foreach (var blockController in blockControllerList) {
			blockController.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Acts only while INGAME. The stage index is advanced before the branch, so on a three-stage
	/// level, finishing the third stage makes it 3 and takes the level-end path.
	/// </summary>
	public void stageCompleted() {
		if (gameState == GameState.INGAME) {
			BallPool.instance.deActiveAllBalls();
			if (PaintBallPool.instance != null) {
				PaintBallPool.instance.deActiveAllBalls();
			}
			PerfectManager.instance.ShootFinished();
			currentStage++;
			gameState = GameState.MENU;

			if (isInBonusMode()) {
				foreach (BlockController blockController in blockControllerList) {
					blockController.outerCircle.StopRotation();
					if (isInBonusMode()) {
						blockController.bonusCircle.StopRotation();
					}
				}

				Player.instance.moveVeryForward();
			}
			else {
				if (currentStage == currentLevelInfo.stages.Count) {
					foreach (BlockController blockController in blockControllerList) {
						blockController.outerCircle.StopRotation();
						if (isInBonusMode()) {
							blockController.bonusCircle.StopRotation();
						}
					}

					Player.instance.moveVeryForward();
				}
				else {
					if (currentLevelInfo != null) {
						UiManager.instance.setCurrentStage(currentStage, currentLevelInfo.stages.Count);
					}

					// Uses currentStage - 1 because the index has already moved past the stage
					// just finished.
					blockControllerList[currentStage - 1].outerCircle.StopRotation();
					Player.instance.moveForward();
				}
			}

			
			PBallPool.instance.deActiveAllBalls();
		}
	}

	public void bonusLevelCompleted(int destroyedDiamondCount) {
		// Makes repeated completion calls for the same level do nothing.
		if (LEVEL == lastCompletedBonusLevel) {
			Debug.Log("return due to second call");
			return;
		}
		
		lastDestroyedDiamondCount = destroyedDiamondCount;

		PerfectManager.instance.ShootFinished();
		gameState = GameState.MENU;

		foreach (BlockController blockController in blockControllerList) {
			blockController.bonusCircle.StopRotation();
		}

		Player.instance.moveVeryForward();
		lastCompletedBonusLevel = LEVEL;
	}

	private void CheckForAdaptive() {
		// Passes the level's one-based obstacle index, then moves the adaptive index up or down by
		// one and picks the matching level system.
		AdaptiveStatus adaptiveStatus = AdaptiveLevels.Instance.LevelSuccess(getObstacleNormalLevelExactIndex() + 1);
		if (adaptiveStatus == AdaptiveStatus.None) {
			Debug.Log("aynı seviyede oynamaya devam etsin");
		} 
		else if (adaptiveStatus == AdaptiveStatus.Increase) {
			Debug.Log("seviyeyi arttır çok kolay olmuş bu seviye");
			AdaptiveLevels.Instance.CurrentAdaptiveIndex += 1;
			LevelManager.instance.SELECTED_LEVEL_SYSTEM_INDEX = adaptiveList[AdaptiveLevels.Instance.CurrentAdaptiveIndex];
		}
		else if (adaptiveStatus == AdaptiveStatus.Decrease) {
			Debug.Log("seviyeyi düsür yau bu ne çok zor");
			AdaptiveLevels.Instance.CurrentAdaptiveIndex -= 1;
			LevelManager.instance.SELECTED_LEVEL_SYSTEM_INDEX = adaptiveList[AdaptiveLevels.Instance.CurrentAdaptiveIndex];
		}
	}

	/// <summary>
	/// Re-enables the current stage's controller and starts its inner circle fanning, with all
	/// balls cleared.
	/// </summary>
	public void doFanning() {
		gameState = GameState.INNER_CIRCLE_FANNING;
		BallPool.instance.deActiveAllBalls();
		if (PaintBallPool.instance != null) {
			PaintBallPool.instance.deActiveAllBalls();
		}
		blockControllerList[currentStage].gameObject.SetActive(true);
		blockControllerList[currentStage].startFanningInnerCircle();
	}

	public BlockController getCurrentBlockController() {
		// Returns null once the stage index passes the pooled list, for example after the last
		// stage of a level that uses all three controllers.
		if (blockControllerList == null || currentStage >= blockControllerList.Count) {
			return null;
		}

		return blockControllerList[currentStage];
	}

	public Material getBallMaterial() {
		BlockController blockController = getCurrentBlockController();
		
		// Each call flips ballSwitch, so consecutive balls alternate between two materials. Since
		// loadLevel sets it to true, the first call returns the Ic material.
		ballSwitch = !ballSwitch;
		if (blockController.innerCircle.isCw) {
			if (ballSwitch) {
				return ColorManager.instance.getIc2Material();
			}
			else {
				return ColorManager.instance.getIcMaterial();
			}
		}
		else {
			if (ballSwitch) {
				return ColorManager.instance.getIc2Material();
			}
			else {
				return ColorManager.instance.getIcMaterial();
			}
		}
	}

	public int getNumberOfPerfectBall() {
		int remainingLives =  getCurrentBlockController().innerCircle.remainingLife;
		// Caps the count at five: 3 remaining lives give 3, and 8 give 5.
		return remainingLives >= 5? 5 : remainingLives;
	}

	public void gameOver(Blocks b, Ball ball) {
		// Switching to MENU at once makes later hits in the same frame do nothing. The particle
		// effect is placed 0.65 in front of the hit circle at ball height. The panels appear one
		// second later through delayedGameOver.
		if (gameState == GameState.INGAME) {
			AdaptiveLevels.Instance.GameOver(LEVEL);
			gameState = GameState.MENU;
			BallPool.instance.deActiveAllBalls();
			if (PaintBallPool.instance != null) {
				PaintBallPool.instance.deActiveAllBalls();
			}
			Player.instance.playIdleAnim();
			foreach (BlockController blockController in blockControllerList) {
				if (blockController.outerCircle != null) {
					blockController.outerCircle.StopRotation();	
				}
			}

			if (b != null) {
				wrongShootParticleSystem.transform.position = new Vector3(0, ball.transform.position.y, b.transform.position.z - 0.65f);
				if (ColorManager.instance.getDisMaterial() != null) {
					wrongShootParticleSystem.startColor = ColorManager.instance.getDisMaterial().color;
				}
				wrongShootParticleSystem.gameObject.SetActive(true);
				wrongShootParticleSystem.Play();
			}

			Player.instance.cameraContainer.DOShakeRotation(0.6f, new Vector3(1, 1, 0), 15, 35);
			if (!PaintMode) {
				PBall pBall = PBallPool.instance.getABall();
				// Throws the fake ball backward with a random sideways force between -100 and 100.
				pBall.GiveForce(ball.transform.position, new Vector3(UnityEngine.Random.Range(-100, 100), 20, -200), 3f);
			}
			Invoke("delayedGameOver", 1);
		}
	}

	public void secondChanceUsed() {
		// Clears the flag, so the next game over shows the panel without a second chance.
		isSecondChanceAvailable = false;
		gameState              = GameState.INGAME;
		Player.instance.secondChanceUsed();
		getCurrentBlockController().outerCircle.continueRotation();
	}

	public bool isInBonusMode() {
		// True on every level that is a multiple of the interval: with 5, that is levels 5, 10 and
		// 15.
		if (LEVEL >= bonusLevelInterval && LEVEL % bonusLevelInterval == 0) {
			return true;
		}
        
		return false;
	}

	public Color getBallColor() {
		if (isInBonusMode()) {
			return ColorManager.instance.getBallColorForBonusLevel();
		}
		
		if (isInMapMode()) {
			return ColorManager.instance.getBallColorForMapLevel();
		}

		BlockController blockController = getCurrentBlockController();
		
		// Shares the ballSwitch toggle with getBallMaterial, so calls to either move the same
		// alternation forward.
		ballSwitch = !ballSwitch;
		if (blockController.innerCircle.isCw) {
			if (ballSwitch) {
				return ColorManager.instance.getIc2Material().GetColor("_FillColor");
			}
			else {
				return ColorManager.instance.getIcMaterial().GetColor("_FillColor");
			}
		}
		else {
			if (ballSwitch) {
				return ColorManager.instance.getIc2Material().GetColor("_FillColor");
			}
			else {
				return ColorManager.instance.getIcMaterial().GetColor("_FillColor");
			}
		}
	}

	private void delayedGameOver() {
		BallPool.instance.deActiveAllBalls();
		if (PaintBallPool.instance != null) {
			PaintBallPool.instance.deActiveAllBalls();
		}
		gameOverBestScoreText.text = BEST_SCORE.ToString();
		gameOverScoreText.text = string.Empty + score;

		// The second chance needs both the unused flag and a rewarded ad that is ready.
		if (isSecondChanceAvailable && AdManager.instance.isRewardedReady()) {
			UiManager.instance.ShowOrHideGameOverPanelWithSecondChance(true);
		}
		else {
			UiManager.instance.showGameOverWithoutSecondChancePanel();
		}

		PerfectManager.instance.reset();
	}

	public int LEVEL {
		// Every read and write goes through PlayerPrefs, with 1 as the default when the key is
		// unset.
		get => PlayerPrefs.GetInt("LEVEL", 1);
		set {
			Debug.Log("level set: " + value);
			PlayerPrefs.SetInt("LEVEL", value);
		}
	}

	public void arrangeZScaleOfCyclinders(float zScale) {
		foreach (BlockController blockController in blockControllerList) {
			blockController.transform.localScale = new Vector3(1, 1, zScale);
		}
	}

	public int BEST_SCORE {
		// Defaults to 0 when the key is unset.
		get => PlayerPrefs.GetInt("BEST_SCORE", 0);
		set {
			PlayerPrefs.SetInt("BEST_SCORE", value);
		}
	}

	public void doGenerationForEndlessSystem() {
		// Starting from three controllers, this brings the list to 100. Calling it again at 100 or
		// more adds nothing.
		if (blockControllerList.Count < 100) {
			for (int i = 0; i < 97; i++) {
				BlockController blockController = Instantiate(blockControllPrefab_WithObstacles).GetComponent<BlockController>();
				blockController.gameObject.SetActive(false);
				blockControllerList.Add(blockController);
			}
		}
	}
}
