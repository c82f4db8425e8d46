/*
 * Reports cleared packages and cleared themes as achievements, skipping any whose "ACHIEVE_" flag
 * in PlayerPrefs is already set. SyncAchievement builds a key from each package or ball name, and
 * ReportAchievement turns it into a full achievement id, maps it through
 * SocialPlatformBase.GetSocialKey and reports 100% progress. The flag is written only in the
 * report callback.
 */
using UnityEngine;
using System;

using static PriveLio.Context;
using PriveLio.Diagnostics;
using PriveLio.Extension;

public static class AchievementReporter
{
	
	public static void SyncAchievement()
	{	
		int count = DataContainer<Data.Root>.Data.PackageLength();
		for (int i = 0; i < count; i++)
		{
			if (DataContainer<Data.Root>.Data.packages[i].Cleared)
			{
				// Spaces are removed and the name lowercased, so a package "Night Sky" gives the
				// flag key "ACHIEVE_nightsky".
				string package = DataContainer<Data.Root>.Data.packages[i].package.Replace(" ", string.Empty).ToLower();
				string achieveKey = "ACHIEVE_" + package;
				if (PlayerPrefs.GetInt(achieveKey, 0) == 0)
				{
					ReportAchievement(package);
				}
			}
		}
		
		for (int i = 0; i < DataContainer<Data.Root>.Data.themes.Length; i++)
		{
			if (GameData.IsThemeClear(i))
			{
				// Unlike package names, ball names keep any spaces and are only lowercased.
				string ball = DataContainer<Data.Root>.Data.themes[i].ball.ToLower();
				string achieveKey = "ACHIEVE_" + ball;
				if (PlayerPrefs.GetInt(achieveKey, 0) == 0)
				{
					ReportAchievement(ball);
				}
			}
		}
		
	}
	
	private static void ReportAchievement(string keyName)
	{
		Debugger.Assert(!ReferenceEquals(keyName, null), "AchievementReporter.ReportAchievement :: keyName is NULL.");
		
		string achievementName = string.Format("com.privelio.ap.rolltheballhiddenpath.achievement.{0}", keyName);
		string reflectedName = SocialPlatformBase.GetSocialKey(achievementName);
		
		Social.ReportProgress(reflectedName, 100d, success => { 
			// Saved only when the report went through, so a failed one is sent again on the next
			// sync. Must match the "ACHIEVE_" key read in SyncAchievement.
			if (!success)
				return;
			PlayerPrefs.SetInt("ACHIEVE_" + keyName, 1);
			PlayerPrefs.Save();
		});
	}
}
