using UnityEngine;

/// <summary>
/// Holds the tester settings panel so that the game can hide it on start and on each level load.
/// </summary>
public class SettingsPanel : MonoBehaviour {
	public static SettingsPanel instance;

	public GameObject panel;

	private void Awake() {
		instance = this;
	}

	public void hideSettingsPanel() {
		panel.SetActive(false);
	}
}
