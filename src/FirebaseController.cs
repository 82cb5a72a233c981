/// <summary>
/// The remote-config values GameManager.initGame reads. The remote-config server is not part of
/// the game, so these are plain values that the host may set before loading finishes.
/// </summary>
public static class FirebaseController {
	public static bool  AdaptiveActive       = false;
	public static bool  Bonus3ModeActive     = false;
	public static bool  PaintModeActive      = false;
	public static float InterstitialCooldown = 30;
}
