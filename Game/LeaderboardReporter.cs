/*
 * Reports two scores: total rolling points from GameData and the number of cleared themes. Each
 * key becomes a full leaderboard id, mapped through SocialPlatformBase.GetSocialKey.
 */
using UnityEngine;

using PriveLio.Visual;
using static PriveLio.Context;
using PriveLio.Diagnostics;

public static class LeaderboardReporter
{

	private static System.Action<bool> reportHandler;
	
	public static void SyncLeaderBoard()
	{
		
		int points = 0;
		int balls = 0;
		
		points = GameData.TotalRollingPoint();
		
		for (int i = 0; i < DataContainer<Data.Root>.Data.themes.Length; i++)
		{
			if (GameData.IsThemeClear(i))
			{
				balls++;
			}
		}
		
		ReportLeaderboard("points", points);
		ReportLeaderboard("balls", balls);
		
	}
	
	private static void ReportLeaderboard(string keyName, int score)
	{
		Debugger.Assert(!ReferenceEquals(keyName, null), "LeaderboardReporter.ReportLeaderboard :: keyName is NULL.");
		
		string lb = string.Format("com.privelio.ap.rolltheballhiddenpath.leaderboard.{0}", keyName);
		string reflectedName = SocialPlatformBase.GetSocialKey(lb);
		// The result is ignored, so a failed report is only resent on the next sync.
		Social.ReportScore(score, reflectedName, success => { });
	}
}
