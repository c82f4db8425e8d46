/*
 * Drives popups through a `Harness`: each `Run` call takes script commands such as `popup`,
 * `click`, `wait` and `show`, and returns the text it logged, which the tests search for payouts,
 * timers and popup events. State carries across `Run` calls on one harness, and `Restart` keeps
 * what was saved, so later steps see earlier wallet totals and records. The static switches
 * `AdManagerV3.VideosEnabled` and `Engine.NetworkReachable` are set between runs to choose whether
 * the ad step or the offline branch is taken.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The popups that no screen opens, shown with the player's `popup`.</summary>
public class PopupTests
{
	[Fact]
	public void DailySpinStopsOnTheFixedSlotPaysAndCountsDown()
	{
		// A fresh harness with the default seed lands the wheel on the slot checked below.
		var h = new Harness();
		string spun = h.Run("popup DailySpinPopup spin", "click stopBtn OnClickStop", "wait 12", "show");
		// The wheel angle is reduced modulo 360 and must equal 100 to within one decimal place.
		Assert.Equal(100f, Scene.Popups[0].GetComponent<DailySpinPopupHandler>().wheel.eulerAngles.z % 360f, 1);
		Assert.Contains("itemCount = 100", spun);
		string claimed = h.Run("click claimBtn OnClickClaim", "wait 4", "show");
		Assert.Contains("wallet: coin +100 = 100", claimed);
		// `Contains` on "11:59:5" accepts any seconds from 50 to 59, so a few seconds of waiting
		// still pass.
		Assert.Contains("spinTime = 11:59:5", claimed);
		AdManagerV3.VideosEnabled = true;
		// Watching the ad moves the countdown from 11:59:5x to 07:59:5x, four hours sooner.
		Assert.Contains("spinTime = 07:59:5", h.Run("click watchBtn OnClickWatch", "wait 1", "show"));
	}

	[Fact]
	public void DailySpinClaimOfAMultipliedSlotNeedsTheAd()
	{
		// Seed 3 with `isFirstSpin` cleared makes the stop land on a slot with a x 3 multiplier.
		var h = new Harness(seed: 3);
		DataContainer<Data.Root>.Data.gameData.record.isFirstSpin = false;
		Assert.Contains("pImage/txt = x 3", h.Run("popup DailySpinPopup spin", "click stopBtn OnClickStop", "wait 12", "show"));
		// While videos are off, claiming the multiplied slot pays nothing.
		Assert.DoesNotContain("wallet", h.Run("click claimBtn OnClickClaim", "wait 4"));
		AdManagerV3.VideosEnabled = true;
		// Once videos are on, the same claim pays 75.
		Assert.Contains("wallet: coin +75 = 75", h.Run("click claimBtn OnClickClaim", "wait 4"));
	}

	[Fact]
	public void FreeCoinPaysTenAtAFullGaugeAndResetsIt()
	{
		var h = new Harness();
		var game = DataContainer<Data.Root>.Data.gameData;
		// A count of 10 fills the gauge, shown as 10/10.
		game.record.freeCoinCount = 10;
		game.SaveContext();
		Assert.Contains("txtGaugeCount = 10/10", h.Run("popup FreeCoinPopup", "show"));
		Assert.Contains("wallet: coin +10 = 10", h.Run("click claimBtn OnClickClaim", "wait 2"));
		h.Restart();
		game = DataContainer<Data.Root>.Data.gameData;
		// After `Restart` the saved gauge is back to 0, so the claim was stored.
		Assert.Equal(0, game.record.freeCoinCount);
		game.record.freeCoinCount = 10;
		AdManagerV3.VideosEnabled = true;
		// The wallet kept the earlier 10, so the ad claim's 40 brings it to 50.
		Assert.Contains("wallet: coin +40 = 50", h.Run("popup FreeCoinPopup", "click watchBtn OnClickWatch", "wait 2"));
	}

	[Fact]
	public void RewardVideoOfflineOpensTryAgainElsePaysThirty()
	{
		var h = new Harness();
		// With the network unreachable, the watch button opens `TryAgainPopup` instead of an ad.
		Engine.NetworkReachable = false;
		Assert.Contains("popup shown: TryAgainPopup", h.Run("popup RewardVideoPopup", "click watchBtn OnClickWatch"));
		h.Run("click okBtn OnClickOK");
		Engine.NetworkReachable = true;
		AdManagerV3.VideosEnabled = true;
		string watched = h.Run("click watchBtn OnClickWatch", "wait 2");
		Assert.Contains("wallet: coin +30 = 30", watched);
		Assert.Contains("RewardAd.SetRewardInfo : 1", watched);
		Assert.Contains("popup closed: RewardVideoPopup", watched);
	}

	[Fact]
	public void WellcomePays160AndSavesTheDate()
	{
		var h = new Harness();
		string paid = h.Run("popup WellcomePopup back", "click okBtn", "wait 2");
		Assert.Contains("wallet: coin +160 = 160", paid);
		Assert.Contains("popup closed: WellcomePopup", paid);
		// The prefs must hold today's date, formatted as yyyy/MM/dd, under WELCOMEBACK.
		Assert.Contains("\"WELCOMEBACK\": \"" + DateTime.Now.ToString("yyyy/MM/dd") + "\"", h.Prefs);
	}

	[Fact]
	public void StoreUpdateShowsTheStoreAndOpensIt()
	{
		var h = new Harness();
		Assert.Contains("Update from Google Play", h.Run("popup StoreUpdatePopup", "show"));
		string update = h.Run("click updateBtn OnClickUpdateNow");
		Assert.Contains("store opened", update);
		Assert.Contains("popup closed: StoreUpdatePopup", update);
	}

	[Fact]
	public void SocialSignsInReportsOnceAndSignsOut()
	{
		var h = new Harness();
		// Clears every level of the first two packages with 5 points each, which the achievement
		// and leaderboard reports read.
		foreach (var level in DataContainer<Data.Root>.Data.packages.Take(2).SelectMany(p => p.levels))
		{
			level.record.IsClear = true;
			level.record.RollingPoint = 5;
			level.SaveContext();
		}
		string synced = h.Run("popup SocialPopup", "click achievementBtn OnClickAchievement");
		Assert.Contains("signed in: local player", synced);
		// Keeps the word after the last dot of each "achievement reported" line, so the three ids
		// must appear in this order.
		Assert.Equal(new[] { "package1", "package2", "wooden" }, synced.Split('\n').Where(l => l.StartsWith("achievement reported")).Select(l => l.Split('.').Last().Split(' ')[0]));
		string board = h.Run("click leaderboardBtn OnClickLeaderboard");
		// The points leaderboard gets the sum of the `RollingPoint` values set above.
		Assert.Contains("leaderboard.points 30", board);
		Assert.Contains("leaderboard.balls 1", board);
		Assert.Contains("signed out", h.Run("click signOutBtn OnClickSignOut"));
		h.Restart();
		string again = h.Run("popup SocialPopup", "click achievementBtn OnClickAchievement");
		Assert.Contains("signed in: local player", again);
		// After a restart, signing in again reports no achievements, so the ones already reported
		// are remembered.
		Assert.DoesNotContain("achievement reported", again);
	}
}
