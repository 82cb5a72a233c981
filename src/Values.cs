/// <summary>
/// Game-wide switches and values read across the scripts. The defaults keep the game in its plain
/// form: every flag off and LevelGroupID -1, which LevelManager.getLevelInfo reads as system 0.
/// </summary>
public static class Values {
	public static bool AdaptiveActiveStatus   = false;
	public static bool Bonus3ActiveStatus     = false;
	public static int  LevelGroupID           = -1;
	public static bool BOOSTER_ACTIVE_STATUS  = false;
	public static bool NoAds                  = false;
	public static bool USE_COVERING_OBSTACLE  = false;
	public static bool LEAVE_BLOCKS_BROKEN    = false;
	public static int  PLAYER_BULLET_INDEX    = 0;
}
