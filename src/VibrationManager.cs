/*
 * Awake stores the latest instance statically; doVibrate vibrates the handheld device.
 */
using UnityEngine;

public class VibrationManager : MonoBehaviour {
	public static VibrationManager instance;

	private void Awake() {
		instance = this;
	}

	public void doVibrate() {
		Handheld.Vibrate();
	}
}
