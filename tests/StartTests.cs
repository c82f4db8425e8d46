/*
 * Boots the game through a `Harness` and checks the loading chain, the main screen's values, and
 * popups opened from it. Saved settings and prefs are checked by calling `Restart`, which keeps
 * them, and reading them again.
 */
using System.IO;
using Xunit;

/// <summary>The boot chain, the main screen and its popups.</summary>
public class StartTests
{
	[Fact]
	public void BootReachesMainScreenWithPointsAndCoins()
	{
		var h = new Harness();
		string boot = h.Output.ToString();
		Assert.Contains("engine scene: Loading", boot);
		Assert.Contains("engine scene: Play", boot);
		Assert.Contains("scene: MainScene", boot);
		// The boot writes a `CONTROL_AB_TEST` key to `PlayerPrefs.json` in the harness folder.
		Assert.Contains("\"CONTROL_AB_TEST\"", File.ReadAllText(Path.Combine(h.Folder, "PlayerPrefs.json")));
		string shown = h.Run("show");
		Assert.Contains("text MainScene/rollingPoint = 0", shown);
		Assert.Contains("text MainScene/txtCoin = 0", shown);
	}

	[Fact]
	public void SettingsSwitchIsSavedAndReadBack()
	{
		var h = new Harness();
		Assert.Contains("popup shown: SettingPopup", h.Run("click settingBtn"));
		h.Run("click sfxToggle OnToggleSFX", "click closeBtn");
		h.Restart();
		h.Run("click settingBtn");
		// After the restart, the SFX toggle stays off and the BGM toggle, never clicked, is still
		// on.
		Assert.False(UnityEngine.Engine.Existing<tk2dUIToggleButton>(Scene.Popups[0].transform.Find("sfxToggle").gameObject).IsOn);
		Assert.True(UnityEngine.Engine.Existing<tk2dUIToggleButton>(Scene.Popups[0].transform.Find("bgmToggle").gameObject).IsOn);
	}

	[Fact]
	public void ShopAndQuitFromMainScreen()
	{
		var h = new Harness();
		Assert.Contains("popup shown: ShopPopup", h.Run("click shopBtn"));
		// The first escape closes the open shop; only a second escape with no popup opens
		// `QuitPopup`.
		Assert.Contains("popup closed: ShopPopup", h.Run("escape"));
		Assert.Contains("popup shown: QuitPopup", h.Run("escape"));
		Assert.Contains("popup closed: QuitPopup", h.Run("click closeBtn"));
		h.Run("escape", "click quitBtn");
		Assert.True(h.Player.Quit);
	}

	[Fact]
	public void DailyRewardOpensOnlyWhenDue()
	{
		var h = new Harness();
		h.Restart();
		// Without FIRSTLEVEL set, neither boot so far has shown the daily reward.
		Assert.DoesNotContain("DailyRewardPopup", h.Output.ToString());
		UnityEngine.PlayerPrefs.SetString("FIRSTLEVEL", "DONE");
		// A reward time two days in the past, together with FIRSTLEVEL set to DONE, makes the
		// reward due on the next boot.
		UnityEngine.PlayerPrefs.SetString("REWARD_TIME", System.DateTime.Now.AddDays(-2).ToString());
		h.Restart();
		Assert.Contains("popup shown: DailyRewardPopup", h.Output.ToString());
	}
}
