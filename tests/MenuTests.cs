/*
 * Checks the menu screens by what they print. Covered are the package list with its locks and
 * medals, level previews and clear badges, the ball picker, how-to-play paging, refused shop
 * purchases, the daily reward, the theme-clear popup and the rating flow. Most tests start from
 * Cleared, which writes progress through GameData's own save calls and then restarts, so the
 * screens read it the way a new run would. Count tallies how often a literal text appears in the
 * output.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The package and level screens, the ball, how-to-play, shop, daily reward,
/// theme clear and rating popups.</summary>
public class MenuTests
{
	/// <summary>A player past the first level whose given packs are cleared through the game's own calls.</summary>
	static Harness Cleared(params int[] packs)
	{
		var h = new Harness();
		// Both prefs are set before the restart, so the new run starts past the first level with
		// REWARD_TIME at the current time.
		PlayerPrefs.SetString("FIRSTLEVEL", "DONE");
		PlayerPrefs.SetString("REWARD_TIME", DateTime.Now.ToString());
		foreach (int p in packs)
			for (int l = 0; l < DataContainer<Data.Root>.Data.packages[p].levels.Length; l++)
			{
				// Marks each level of each given pack as cleared and stores its rolling point;
				// with no packs given, nothing is written.
				GameData.SaveClearData(p, l);
				GameData.SaveRollingPoint(p, l);
			}
		h.Restart();
		return h;
	}

	/// <summary>
	/// Regex.Escape makes part match literally, so dots or brackets in it count as plain text.
	/// </summary>
	static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

	[Fact]
	public void PackageScreenListsThemesPacksLocksAndMedals()
	{
		var h = Cleared(0);
		h.Run("click playBtn");
		string shown = h.Run("show");
		foreach (string title in new[] { "Wood", "Iron", "Bronze", "Silver", "Gold" }) Assert.Contains("themeWidget/title = " + title, shown);
		// With pack 0 cleared, nine packs are listed, one has a medal and seven are locked, which
		// leaves two open.
		Assert.Equal(9, Count(shown, "packageWidget/title = Package"));
		Assert.Equal(1, Count(shown, "medal = medal"));
		Assert.Equal(7, Count(shown, "lockObj = locked"));
		Assert.Contains("commingSoon = Coming soon", shown);
		// The tap at y 1.56 leaves the scene unchanged, while the tap at y 4.3 opens LevelScene
		// and sets currentPackageIndex to 1.
		Assert.DoesNotContain("scene: LevelScene", h.Run("tap 0 1.56"));
		Assert.Contains("scene: LevelScene", h.Run("tap 0 4.3"));
		Assert.Equal(1, DataContainer<Data.Root>.Data.gameData.record.currentPackageIndex);
		// The first escape returns to PackageScene and the second to MainScene.
		h.Run("escape");
		Assert.Contains("scene: MainScene", h.Run("escape"));
	}

	[Fact]
	public void LevelScreenShowsPreviewsLocksAndClearBadge()
	{
		var h = Cleared(0);
		// This save comes after Cleared's restart. The level screen opened first shows no
		// clearImage, and the badge appears only after going back and entering again through
		// packageWidget.
		GameData.SaveClearData(1, 0);
		h.Run("click playBtn", "tap 0 4.3");
		string shown = h.Run("show");
		Assert.Contains("LevelScene/title = Package 2", shown);
		Assert.Equal(3, Count(shown, "levelWidget/title = Level"));
		Assert.Equal(1, Count(shown, "lockObj = locked"));
		Assert.DoesNotContain("clearImage", shown);
		// At least 12 mini blocks are drawn across the previews.
		Assert.True(Count(shown, "/board/miniBlock at") >= 3 * 4);
		Assert.Contains("scene: PackageScene", h.Run("escape"));
		Assert.Contains("clearImage = clear", h.Run("click packageWidget", "show"));
		Assert.Contains("scene: PlayScene", h.Run("click levelWidget"));
	}

	[Fact]
	public void BallOfClearedThemeIsSelectedAndShown()
	{
		var h = Cleared(0, 1);
		GameData.IsThemeClear(0);
		h.Run("click settingBtn", "click skin");
		Assert.Contains("BallsPopup/description = Ball", h.Run("show"));
		// The first ball has no left arrow. Moving right reaches the Wooden Ball, and selecting it
		// stores BALLTYPE 1 and changes the main screen's ball sprite.
		Assert.DoesNotContain("BallsPopup/leftBtn", h.Run("show"));
		Assert.Contains("description = Wooden Ball", h.Run("click rightBtn", "show"));
		h.Run("click selectBtn");
		Assert.Equal(1, PlayerPrefs.GetInt("BALLTYPE", 0));
		Assert.Contains("sprite MainScene/ball = ball_wooden", h.Run("show"));
		string locked = h.Run("click rightBtn", "show");
		Assert.Contains("description = Need more rolling points!", locked);
		// The padded text is matched exactly as printed, so a change to its spacing fails the
		// test.
		Assert.Contains("balls2/notGain/moreBalls =            / 157", locked);
		Assert.Contains("not clickable", h.Run("click selectBtn"));
	}

	[Fact]
	public void HowToPlayPagesHideArrowsAtTheEnds()
	{
		var h = Cleared();
		h.Run("click settingBtn", "click howToPlay");
		string first = h.Run("show");
		Assert.Contains("HowToPlayPopup/rightBtn", first);
		Assert.DoesNotContain("HowToPlayPopup/leftBtn", first);
		// Four right clicks move from page 1 to page 5. tk2dUIScrollPage.GoTo clamps the index and
		// returns without printing when it is unchanged, so a fifth click would print nothing.
		Assert.Contains("page 5 of 5", h.Run("click rightBtn", "click rightBtn", "click rightBtn", "click rightBtn"));
		string last = h.Run("show");
		Assert.Contains("HowToPlayPopup/leftBtn", last);
		Assert.DoesNotContain("HowToPlayPopup/rightBtn", last);
		Assert.Contains("popup closed: HowToPlayPopup", h.Run("click closeBtn"));
	}

	[Fact]
	public void ShopPurchasesAreRefusedAndRestoreRuns()
	{
		var h = Cleared();
		h.Run("click shopBtn");
		string bought = h.Run("click btn240", "click btn720", "click btn1340", "click btn2940", "click btn6240", "click adFreeBtn");
		// All six purchases print "(not paid)" and no wallet line. Restore sets the Restored pref
		// to 1, while both item counts stay 0.
		Assert.Equal(6, Count(bought, "(not paid)"));
		Assert.DoesNotContain("wallet:", bought);
		Assert.Contains("purchases restore asked", h.Run("click restoreBtn"));
		Assert.Equal(1, PlayerPrefs.GetInt("PriveLioPlatform.UncleBill.Restored", 0));
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("coin") + PriveLio.Wallet.GetItemCount("adsfree"));
	}

	[Fact]
	public void DailyRewardOkGivesTheSlotsCoins()
	{
		var h = new Harness();
		PlayerPrefs.SetString("FIRSTLEVEL", "DONE");
		// With REWARD_TIME two days back and REWARD_DAY at 2, the popup marks ribbon2 as today. OK
		// then pays 30 coins and moves REWARD_DAY to 3.
		PlayerPrefs.SetString("REWARD_TIME", DateTime.Now.AddDays(-2).ToString());
		PlayerPrefs.SetInt("REWARD_DAY", 2);
		h.Restart();
		Assert.Contains("DailyRewardPopup/ribbon2 = today", h.Run("show"));
		string got = h.Run("click okBtn", "wait 2");
		Assert.Contains("wallet: coin +30 = 30", got);
		Assert.Contains("popup closed: DailyRewardPopup", got);
		Assert.Equal(3, PlayerPrefs.GetInt("REWARD_DAY", 0));
	}

	[Fact]
	public void ThemeClearShowsTheNewBallOnce()
	{
		var h = Cleared(0, 1);
		// With packs 0 and 1 cleared, the popup appears on the first play click; after it closes,
		// leaving and entering again does not show it.
		Assert.Contains("popup shown: ThemeClearPopup", h.Run("click playBtn"));
		string shown = h.Run("wait 3", "show");
		Assert.Contains("sprite ThemeClearPopup/newBall = ball_wooden", shown);
		Assert.Contains("ThemeClearPopup/ballName = Wooden Ball", shown);
		Assert.Contains("popup closed: ThemeClearPopup", h.Run("wait 4"));
		Assert.DoesNotContain("ThemeClearPopup", h.Run("escape", "click playBtn"));
	}

	[Fact]
	public void RatingAtPackSixEndsInFiftyCoins()
	{
		// With packs 0 to 4 cleared, the tap at y -5.18 opens HavingFunPopup. loveIt, sure and ok
		// then lead to 50 coins, which LevelScene's coin text shows. After escape, the same tap
		// opens no popup.
		var h = Cleared(0, 1, 2, 3, 4);
		h.Run("click playBtn", "wait 7");
		Assert.Contains("popup shown: HavingFunPopup", h.Run("tap 0 -5.18"));
		Assert.Contains("popup shown: RatePopup", h.Run("click loveItBtn"));
		string thanks = h.Run("click sureBtn");
		Assert.Contains("store opened", thanks);
		Assert.Contains("popup shown: ThankyouPopup", thanks);
		Assert.Contains("wallet: coin +50 = 50", h.Run("click okBtn", "wait 2"));
		Assert.Contains("LevelScene/txtCoin = 50", h.Run("show"));
		Assert.DoesNotContain("HavingFunPopup", h.Run("escape", "tap 0 -5.18"));
	}
}
