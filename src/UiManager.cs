using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens and closes the game's panels and keeps the level bar up to date; the panels and texts are
/// set in the scene.
/// </summary>
public class UiManager : MonoBehaviour {
	public static UiManager instance;

	public GameObject startPanel;
	public GameObject gamePanel;
	public GameObject levelCompletedPanel;
	public GameObject gameOverPanel;
	public GameObject secondChanceButton;
	public GameObject bonusCompletedPanel;
	public GameObject noAdsButton;

	public GameObject levelBar;
	public Text       currentLevelText;
	public Text       nextLevelText;
	public List<Image> stageMarks;
	public Color      stageDoneColor = Color.yellow;
	public Color      stageToDoColor = Color.white;

	public Text gameOverLevelText;
	public Text bonusText;
	public Text bonusDiamondCountText;

	private void Awake() {
		instance = this;
	}

	public void showGamePanel() {
		startPanel.SetActive(false);
		gamePanel.SetActive(true);
	}

	public void ShowLevelCompletedPanel(bool state) {
		levelCompletedPanel.SetActive(state);
	}

	public void ShowOrHideGameOverPanelWithSecondChance(bool state) {
		secondChanceButton.SetActive(state);
		gameOverPanel.SetActive(state);
	}

	public void showGameOverWithoutSecondChancePanel() {
		secondChanceButton.SetActive(false);
		gameOverPanel.SetActive(true);
	}

	public void showOrHideLevelBars(bool state) {
		levelBar.SetActive(state);
	}

	public void startBonusTextAnimation() {
		bonusText.gameObject.SetActive(true);
		bonusText.transform.localScale = Vector3.zero;
		bonusText.transform.DOScale(Vector3.one, 0.5f);
	}

	public void hideBonusTextAnimation() {
		bonusText.transform.DOKill();
		bonusText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Called as every level loads: the level bar shows the new level, and the start screen comes
	/// back, as at launch, to wait for the tap.
	/// </summary>
	public void updateLevelText() {
		startPanel.SetActive(true);
		gamePanel.SetActive(false);
		currentLevelText.text = string.Empty + GameManager.instance.LEVEL;
		nextLevelText.text = string.Empty + (GameManager.instance.LEVEL + 1);
	}

	public void updateGameOverLevelText() {
		gameOverLevelText.text = "LEVEL " + GameManager.instance.LEVEL;
	}

	/// <summary>
	/// Shows stageCount marks; the stages before currentStage are marked done.
	/// </summary>
	public void setCurrentStage(int currentStage, int stageCount) {
		for (int i = 0; i < stageMarks.Count; i++) {
			stageMarks[i].gameObject.SetActive(i < stageCount);
			stageMarks[i].color = i < currentStage ? stageDoneColor : stageToDoColor;
		}
	}

	public void showBonusLevelCompleted() {
		bonusDiamondCountText.text = string.Empty + GameManager.instance.lastDestroyedDiamondCount;
		bonusCompletedPanel.SetActive(true);
	}

	public void continueAfterBonusLevelClicked() {
		bonusCompletedPanel.SetActive(false);
		GameManager.instance.playNextLevelClicked();
	}

	/// <summary>
	/// The second-chance button: the reward closes the game-over panel and continues the stage.
	/// </summary>
	public void secondChanceClicked() {
		AdManager.instance.showRewarded(() => {
			ShowOrHideGameOverPanelWithSecondChance(false);
			GameManager.instance.secondChanceUsed();
		}, false);
	}

	/// <summary>
	/// The bonus-video button: the reward pays the bonus coins once more and goes on to the next
	/// level.
	/// </summary>
	public void bonusVideoClicked() {
		AdManager.instance.showRewarded(() => {
			MarketManager.instance.earnCoin(GameManager.instance.lastDestroyedDiamondCount);
			continueAfterBonusLevelClicked();
		}, true);
	}

	public void NoAdsBuy() {
		noAdsButton.SetActive(false);
	}

	public bool isAnyPanelActive() {
		return levelCompletedPanel.activeSelf || gameOverPanel.activeSelf || bonusCompletedPanel.activeSelf
			|| RateUsManager.instance.isInShow;
	}
}
