/// <summary>
/// Game-wide values shared by every scene: the current stage, the kill count of the running stage,
/// and the upgrade levels bought for the soldiers.
/// </summary>
public static class GameConstants {
	public static int Stage = 1;
	public static int KillEnemyNum = 0;
	
	// Upgrade levels: soldiers' life, soldiers' damage, then archers, axemen and riders.
	public static int BloodLv = 0;
	public static int BarracktLv = 0;
	public static int GjLv = 0;
	public static int FtLv = 0;
	public static int QbLv = 0;
}
