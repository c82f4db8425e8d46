using System;
using UnityEngine;

/// <summary>
/// Keeps a note of the rewarded videos the player has watched to the end.
/// </summary>
public static class RewardAd
{
	/// <summary>
	/// Counts one more rewarded video in REWARD_AD_COUNT and stamps its time in REWARD_AD_TIME.
	/// </summary>
	public static void SetRewardInfo()
	{
		int count = PlayerPrefs.GetInt("REWARD_AD_COUNT", 0) + 1;
		PlayerPrefs.SetInt("REWARD_AD_COUNT", count);
		PlayerPrefs.SetString("REWARD_AD_TIME", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
		PlayerPrefs.Save();

		Debug.Log("RewardAd.SetRewardInfo : " + count);
	}
}
