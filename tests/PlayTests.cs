/*
 * Plays levels through the harness by taps, drags and waits, and checks the printed ball
 * positions, gauges, popups and wallet lines. Taps turns a space-separated list of "x,y" world
 * points into tap commands, followed by any extra commands. Enter switches straight to PlayScene
 * with a pack index and a LevelInfo from the loaded data, and At makes a fresh harness, sets
 * FIRSTLEVEL to CLEAR and enters a level. The seed given to Harness picks the control:
 * CONTROL_AB_TEST reads TAB for seed 1 and SLIDE for seed 14.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Playing a level (tap and slide control, special tiles, undo, restart, hint), the
/// clear popup, the pause popup and the tutorials. Taps follow the levels' solves (Assets/Data/text/B/Solve.txt) at the tiles' world positions.</summary>
public class PlayTests
{
	static string[] Taps(string cells, params string[] then)
	{
		// Example: Taps("0,3.67 0,0", "wait 3") gives "tap 0 3.67", "tap 0 0" and "wait 3".
		return cells.Split(' ').Select(c => "tap " + c.Replace(',', ' ')).Concat(then).ToArray();
	}

	/// <summary>Enters a level as LevelWidget does.</summary>
	static void Enter(int pack, int level)
	{
		// The level is passed as the LevelInfo object from the loaded data, not as an index, so
		// Enter needs a booted harness.
		Scene.ChangeTo("PlayScene", new object[] { pack, DataContainer<Data.Root>.Data.packages[pack].levels[level] });
	}

	/// <summary>A player past the first level (tap control), in the given level.</summary>
	static Harness At(int pack, int level)
	{
		var h = new Harness();
		// FIRSTLEVEL is set without a restart, unlike MenuTests' Cleared, and before the level is
		// entered.
		PlayerPrefs.SetString("FIRSTLEVEL", "CLEAR");
		Enter(pack, level);
		return h;
	}

	[Fact]
	public void TapsClearTheFirstLevelAndWrongRoutesFail()
	{
		var h = new Harness();
		Assert.Equal("TAB", PlayerPrefs.GetString("CONTROL_AB_TEST"));
		// The first play click opens the first level with its tutorial popup; after 8 seconds the
		// second click closes the popup.
		h.Run("click playBtn", "wait 8", "click playBtn");
		string moved = h.Run("tap 0 3.67", "tap 0 0", "show");
		Assert.Contains("theBall at (0, 0,", moved);
		// After two taps the ball is on the centre tile with the gauge at 60%.
		Assert.Contains("gaugeTxt = 60%", moved);
		Assert.Contains("path/backImage = block_wood_line_10", moved);
		string clear = h.Run("tap 0 -3.67", "tap 3.67 -3.67", "wait 12", "show");
		Assert.Contains("Game Clear !!", clear);
		Assert.Contains("popup shown: ClearPopup", clear);
		// The first level clears for 4 points, the same rolling point that EditorTests reads after
		// its restart.
		Assert.Contains("ClearPopup/txtPoint = 4", clear);
		// the clear replay ends on the goal
		Assert.Contains("theBall at (3.67, -3.67,", clear);
		// 1-2: a dead end, then a finish with tiles left
		h.Run("click nextBtn");
		// This route on level 1-2 ends at (3.67, 3.67) with no move left. One undo puts the ball
		// back at (3.67, 0), and the move to (3.67, -3.67) then finishes with tiles left.
		string stuck = h.Run(Taps("0,3.67 0,0 3.67,0 3.67,3.67", "wait 3", "show"));
		Assert.Contains("txtlevel = 1 - 2", stuck);
		Assert.Contains("stuck!!", stuck);
		Assert.Contains("Tutorial2Popup/description = If you get stuck", stuck);
		Assert.Contains("theBall at (3.67, 0,", h.Run("click unDo", "show"));
		string fail = h.Run(Taps("3.67,-3.67", "wait 3", "show"));
		Assert.Contains("Fail !!", fail);
		Assert.Contains("Tutorial2Popup/description = Clear all the tiles!", fail);
		h.Run("click reStart");
		// After reStart the full route clears, and the tutorial popup seen at the stuck and fail
		// ends does not appear.
		Assert.DoesNotContain("Tutorial2Popup", h.Run(Taps("0,3.67 3.67,3.67 3.67,0 3.67,-3.67", "wait 3")));
	}

	[Fact]
	public void SlideControlDrawnBySeedClearsTheFirstLevelByDrags()
	{
		// Seed 14 picks slide control, so the first play shows TutorialSlidePopup. After 10.5
		// seconds its hand is on the second pass, and no coroutine error has been printed.
		var h = new Harness(seed: 14);
		Assert.Equal("SLIDE", PlayerPrefs.GetString("CONTROL_AB_TEST"));
		Assert.Contains("popup shown: TutorialSlidePopup", h.Run("click playBtn"));
		string secondPass = h.Run("wait 10.5", "show");
		Assert.Contains("hand TutorialSlidePopup/middle/Hand2 at (-1.37, 2.7,", secondPass);
		Assert.DoesNotContain("Coroutine couldn't be started", secondPass);
		h.Run("click playBtn");
		// Each drag starts on the ball's tile and moves one unit in a direction; the ball goes to
		// the next tile that way, here from (-3.67, 3.67) to (0, 3.67).
		Assert.Contains("theBall at (0, 3.67,", h.Run("drag -3.67 3.67 -2.67 3.67", "show"));
		Assert.Contains("Game Clear !!", h.Run("drag 0 3.67 0 2.67", "drag 0 0 0 -1", "drag 0 -3.67 1 -3.67", "wait 12"));
		Assert.Contains("popup shown: ClearPopup", h.Output.ToString());
	}

	[Fact]
	public void JumpIceAndWarpCarryTheBallAndTheirLevelsClear()
	{
		var h = At(1, 0);
		// Tiles of pack 1 level 0 sit at x -4.13, -1.38, 1.38 and 4.13 and at y 2.75, 0 and -2.75.
		// Tapping (-1.38, 2.75) from the start carries the ball on to (4.13, 2.75).
		Assert.Contains("theBall at (4.13, 2.75,", h.Run("tap -1.38 2.75", "show"));
		Assert.Contains("Game Clear !!", h.Run(Taps("4.13,0 4.13,-2.75 1.38,-2.75 1.38,0 1.38,2.75 1.38,0 -1.38,0 -1.38,-2.75 -4.13,-2.75", "wait 15")));
		h.Run("click nextBtn");
		Assert.Contains("theBall at (4.13, 2.75,", h.Run("tap -1.38 2.75", "show"));
		// back over the ice the ball would land on the start: refused
		Assert.Contains("theBall at (4.13, 2.75,", h.Run("tap 1.38 2.75", "show"));
		Assert.Contains("Game Clear !!", h.Run(Taps("4.13,0 1.38,0 -1.38,0 -4.13,0 -4.13,-2.75 -1.38,-2.75 1.38,-2.75 4.13,-2.75", "wait 15")));
		h.Run("click nextBtn");
		// On the third level, after the third tap and a wait, the ball is at (1.38, 2.75) rather
		// than on the tapped tile.
		Assert.Contains("theBall at (1.38, 2.75,", h.Run(Taps("-4.13,0 -4.13,-2.75 -1.38,-2.75", "wait 1", "show")));
		Assert.Contains("Game Clear !!", h.Run(Taps("-1.38,2.75 -1.38,0 1.38,0 1.38,-2.75 4.13,-2.75 4.13,0 4.13,2.75", "wait 15")));
	}

	[Fact]
	public void JumpOntoIceSlidesOnOrStopsThereAndJumpsFacingEachOtherAreRefused()
	{
		// A 5 x 4 board made in the level editor: the start, a jump to the right, ice where it lands.
		var h = new Harness("LevelEditorScene");
		// Cells sit at x -4, -2, 0, 2 and 4 and at y 3 down to -3. The start is at (-4, 3), a
		// right jump at (-2, 3), ice at (2, 3) and the goal at (4, -3).
		h.Run("click widthUpBtn", "click confirmBtn", "click start", "tap -4 3", "click jumpRight", "tap -2 3", "click ice", "tap 2 3", "click end", "tap 4 -3");
		// The jump from (-2, 3) lands on the ice at (2, 3), and the ball slides on to (4, 3).
		Assert.Contains("theBall at (4, 3,", h.Run("click modeBtn ChangeMode", "tap -2 3", "show"));
		// the tile past the ice emptied: nothing to slide to
		Assert.Contains("theBall at (2, 3,", h.Run("click modeBtn ChangeMode", "tap 4 3 right", "click modeBtn ChangeMode", "tap -2 3", "show"));
		// a jump to the left where the first lands: each would send the ball back onto the other
		Assert.Contains("theBall at (-4, 3,", h.Run("click modeBtn ChangeMode", "click jumpLeft", "tap 2 3", "click modeBtn ChangeMode", "tap -2 3", "show"));
	}

	[Fact]
	public void UndoRestartAndHint()
	{
		var h = At(1, 0);
		// Two moves followed by two undos step back through (4.13, 2.75) to the start at (-4.13,
		// 2.75).
		h.Run("tap -1.38 2.75", "tap 4.13 0");
		Assert.Contains("theBall at (4.13, 2.75,", h.Run("click undoBtn", "show"));
		Assert.Contains("theBall at (-4.13, 2.75,", h.Run("click undoBtn", "show"));
		string restart = h.Run("tap -1.38 2.75", "tap 4.13 0", "click restartBtn", "show");
		Assert.Contains("RESTART 02_01 1", restart);
		Assert.Contains("theBall at (-4.13, 2.75,", restart);
		// The wallet holds 0 coins here, so the hint opens ThankyouPopup, and its ok adds 100
		// coins.
		Assert.Contains("popup shown: ThankyouPopup", h.Run("click hintBtn"));
		Assert.Contains("wallet: coin +100 = 100", h.Run("click okBtn", "wait 3"));
		// off the solve at (2,0): the hint rewinds to (3,0) and points at (3,1)
		string hint = h.Run("tap -1.38 2.75", "tap 1.38 2.75", "click hintBtn", "wait 1", "show");
		Assert.Contains("wallet: coin -25 = 75", hint);
		Assert.Contains("theBall at (4.13, 2.75,", hint);
		Assert.Contains("hand PlayScene/board/tileParent/Hand2", hint);
		// the hinted tap stops the hand's pulse
		Transform hand = GameManager.BM.GetComponentInChildren<Hand>().transform;
		h.Run("tap 4.13 0", "wait 1");
		Vector3 stopped = hand.localScale;
		h.Run("wait 0.5");
		Assert.Equal(stopped, hand.localScale);
		// Three more hints at 25 coins each take the wallet from 75 to 0, and the fourth hint,
		// with no coins left, opens ShopPopup.
		string shop = h.Run("click hintBtn", "tap 4.13 -2.75", "click hintBtn", "tap 1.38 -2.75", "click hintBtn", "tap 1.38 0", "click hintBtn");
		Assert.Contains("wallet: coin -25 = 0", shop);
		Assert.Contains("popup shown: ShopPopup", shop);
	}

	[Fact]
	public void LastLevelOfAPackPaysAndNextPackStarts()
	{
		const string solve = "-1.38,2.75 -1.38,0 -4.13,0 -4.13,-2.75 -1.38,-2.75 1.38,-2.75 1.38,0 -1.38,0 -1.38,2.75 1.38,2.75 4.13,2.75 4.13,0 4.13,-2.75";
		var h = At(0, 2);
		string clear = h.Run(Taps(solve, "wait 15", "show"));
		// The last level of pack 0 gives 13 points and a next-pack reward of 130, ten times the
		// points. nextPackBtn pays the reward and starts level 2 - 1.
		Assert.Contains("ClearPopup/txtPoint = 13", clear);
		Assert.Contains("ClearPopup/nextPackBtn/getCoin/reward = 130", clear);
		Assert.Equal(13, DataContainer<Data.Root>.Data.packages[0].levels[2].record.RollingPoint);
		string next = h.Run("click nextPackBtn", "wait 3", "show");
		Assert.Contains("wallet: coin +130 = 130", next);
		Assert.Contains("txtlevel = 2 - 1", next);
		// a repeat clear shows the end state at once
		Enter(0, 2);
		string again = h.Run(Taps(solve, "wait 12", "show"));
		Assert.Contains("ClearPopup/txtPoint = 13", again);
		// The repeat clear prints no clear_point, and closing its popup returns to LevelScene.
		Assert.DoesNotContain("clear_point", again);
		Assert.Contains("scene: LevelScene", h.Run("click closeBtn"));
	}

	[Fact]
	public void PausePopupTogglesHelpSkinResumeAndBack()
	{
		var h = At(0, 1);
		Assert.Contains("popup shown: PausedPopup", h.Run("click pauseBtn"));
		h.Run("click sfxToggle OnToggleSFX", "click bgmToggle OnToggleBGM");
		// Clicking the two toggles turns both static sound flags off.
		Assert.False(BMSoundHelper.EnableSFX);
		Assert.False(BMSoundHelper.EnableBGM);
		Assert.Contains("popup shown: HowToPlayPopup", h.Run("click howToPlay"));
		Assert.Contains("popup shown: BallsPopup", h.Run("escape", "click skin"));
		Assert.Contains("popup closed: PausedPopup", h.Run("escape", "click closeBtn"));
		Assert.Contains("scene: LevelScene", h.Run("escape", "click back"));
	}

	[Fact]
	public void TutorialsOpenAtTheirLevelsOnceAndPlayCloses()
	{
		var h = new Harness();
		string first = h.Run("click playBtn", "show");
		Assert.Contains("popups: TutorialPopup", first);
		// The tutorial hand starts at (0.66, 2.2) and moves to (0.66, -1.56) after the first tap.
		Assert.Contains("hand PlayScene/board/tileParent/Hand2 at (0.66, 2.2,", first);
		// While the tutorial popup is open, playBtn cannot be clicked; after 8 seconds the click
		// closes the popup.
		Assert.Contains("not clickable", h.Run("click playBtn"));
		Assert.Contains("popup closed: TutorialPopup", h.Run("wait 8", "click playBtn"));
		Assert.Contains("hand PlayScene/board/tileParent/Hand2 at (0.66, -1.56,", h.Run("tap 0 3.67", "show"));
		// The first level with each special tile opens a TutorialPopup naming the tile. Entering
		// 2-3 again afterwards shows no popup, so each tutorial appears only once.
		foreach (var (pack, level, tile) in new[] { (2, 3, "jump tile"), (5, 6, "ice tile"), (8, 0, "warp tile") })
		{
			Enter(pack, level);
			Assert.Contains(tile, h.Run("wait 12", "show"));
			Assert.Contains("popup closed: TutorialPopup", h.Run("click playBtn"));
		}
		Enter(2, 3);
		Assert.Contains("popups: \n", h.Run("show"));
	}
}
