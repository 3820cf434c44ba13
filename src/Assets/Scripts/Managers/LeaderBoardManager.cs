/// <summary>
/// Lazily created singleton whose mission-finished hook only logs the total leaderboard name and
/// the player's total airmiles.
/// </summary>
public class LeaderBoardManager
{
	private static LeaderBoardManager s_instance;

	public static LeaderBoardManager Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new LeaderBoardManager();
			return s_instance;
		}
	}

	public void OnMissionFinished()
	{
		FDebug.Log("Leaderboard " + Config.getLeaderboardNameForTotalBoard() + ": " + Options.stat_totalAirmiles);
	}
}
