/*
 * Drives the level editor through harness commands. It sizes a 3 x 3 board, paints a start, a goal
 * and a path, and plays the board to a clear. It then adds, moves between, edits, deletes and
 * saves packs and levels, and reads the written Package.txt and Solve.txt back with Json.NET to
 * check sizes, points and solve paths. A second test compares the data the game loaded with those
 * files, clears the first level by taps, and restarts to see that the rolling point was kept.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

/// <summary>The level editor, and the game data that it and the game read.</summary>
public class EditorTests
{
	[Fact]
	public void EditorMakesPlaysAndSavesALevel()
	{
		var h = new Harness("LevelEditorScene");
		// Width goes one step down and height two steps down in net; the asserts pin both at 3.
		string shown = h.Run("click widthDownBtn", "click heightDownBtn", "click heightDownBtn", "click heightDownBtn", "click heightUpBtn", "show");
		Assert.Contains("widthTextMesh = 3", shown);
		Assert.Contains("heightTextMesh = 3", shown);
		// A 3 x 3 board: start at (0,0), end at (2,2), a path over (1,0), (2,0) and (2,1); right clicks empty the rest.
		h.Run("click confirmBtn", "click start", "tap -3.33 3.33", "click end", "tap 3.33 -3.33",
			"tap -3.33 0 right", "tap -3.33 -3.33 right", "tap 0 0 right", "tap 0 -3.33 right");
		shown = h.Run("show");
		Assert.Contains("tileParent/0,0 = block_start", shown);
		Assert.Contains("tileParent/2,2 = block_goal", shown);
		// Three lines show txtNum 1, one for each path cell left after the right clicks.
		Assert.Equal(3, shown.Split('\n').Count(l => l.Contains("/txtNum = 1")));
		// World x -3.33, 0 and 3.33 are columns 0, 1 and 2, and y 3.33, 0 and -3.33 are rows 0, 1
		// and 2. The taps therefore walk (1,0), (2,0), (2,1) and (2,2), and the second ChangeMode
		// returns to editing.
		string played = h.Run("click modeBtn ChangeMode", "tap 0 3.33", "tap 3.33 3.33", "tap 3.33 0", "tap 3.33 -3.33", "wait 5", "click modeBtn ChangeMode");
		Assert.Contains("Game Clear !!", played);
		Assert.Contains("Road Packages : B :: 9 , Solves : 27", h.Run("click roadBtn RoadPack"));
		Assert.Contains("Create pack : Package 10", h.Run("click addPackBtn AddPackage"));
		Assert.Contains("Solve : 9 - 0 Save.", h.Run("click addLevelBtn AddLevel"));
		Assert.Contains("levelInfoTxt = Package 9 - 1", h.Run("click packLeftBtn PackMoveLeft", "show"));
		Assert.Contains("Edit Solve  : 9 - 1", h.Run("click editBtn EditLevelAndSave"));
		Assert.Contains("levelInfoTxt = Package 9 - 2", h.Run("click levelRightBtn LevelMoveRight", "show"));
		Assert.Contains("Delete : 1", h.Run("click deleteBtn DeleteLevel"));
		Assert.Contains("Edit Solve  : 9 - 1", h.Run("click editBtn EditLevelAndSave"));
		// pack 8's first level deleted, then a level added to it: the solves keep the levels' order
		h.Run("click packLeftBtn PackMoveLeft", "click deleteBtn DeleteLevel", "click addLevelBtn AddLevel");
		Assert.Contains("Road Packages : B :: 10 , Solves : 27", h.Run("click saveBtn CreatePackageFile", "click roadBtn RoadPack"));

		string folder = Path.Combine(h.Folder, "Assets", "Data", "text", "B");
		var packs = JsonConvert.DeserializeObject<Data.Package[]>(File.ReadAllText(Path.Combine(folder, "Package.txt")));
		var solves = JsonConvert.DeserializeObject<Data.Solve[]>(File.ReadAllText(Path.Combine(folder, "Solve.txt")));
		string path = "0,0 1,0 2,0 2,1 2,2";
		// packs[9] is the pack added in the editor; its only level is the 3 x 3 board, worth 4
		// points.
		Assert.Equal(new[] { 3, 3, 4 }, new[] { packs[9].levels[0].cellSizex, packs[9].levels[0].cellSizey, packs[9].levels[0].point });
		Assert.Single(packs[8].levels);
		Assert.Equal(4, packs[8].levels[0].point);
		// Steps joins the solve's "x,y" pairs with spaces, so path lists the start, the three path
		// cells and the goal in walked order.
		Assert.Equal(path, Steps(solves.Single(s => s.package == 9 && s.level == 0)));
		Assert.Equal(path, Steps(solves.Single(s => s.package == 8)));
		// Package 7 is shown as Package 8 after the second PackMoveLeft. After a delete and an
		// add, its solves still number levels 0 and 1, and the last one carries the editor's path.
		Assert.Equal(new[] { 0, 1 }, solves.Where(s => s.package == 7).Select(s => s.level));
		Assert.Equal(path, Steps(solves.Last(s => s.package == 7)));
	}

	[Fact]
	public void ShippedDataMatchesEditorFilesAndProgressSurvivesRestart()
	{
		var h = new Harness();
		// Both sides are re-serialized before comparing, so only values count, not the layout of
		// the text files.
		Data.Root root = DataContainer<Data.Root>.Data;
		string folder = Path.Combine(h.Folder, "Assets", "Data", "text", "B");
		Assert.Equal(JsonConvert.SerializeObject(root.packages), JsonConvert.SerializeObject(JsonConvert.DeserializeObject<Data.Package[]>(File.ReadAllText(Path.Combine(folder, "Package.txt")))));
		Assert.Equal(JsonConvert.SerializeObject(root.solves), JsonConvert.SerializeObject(JsonConvert.DeserializeObject<Data.Solve[]>(File.ReadAllText(Path.Combine(folder, "Solve.txt")))));
		// Each level has one solve, so the total level count equals the solve count.
		Assert.Equal(root.packages.Sum(p => p.levels.Length), root.solves.Length);
		// Level 1-1 cleared (tap control), then a new run of the program.
		h.Run("click playBtn", "wait 10", "click playBtn", "tap 0 3.67", "tap 0 0", "tap 0 -3.67", "tap 3.67 -3.67", "wait 8");
		h.Restart();
		// Restart clears the loaded data and boots anew, so the rolling point of 4 shown here
		// comes from saved progress.
		Assert.Contains("text MainScene/rollingPoint = 4", h.Run("show"));
	}

	static string Steps(Data.Solve solve) { return string.Join(" ", solve.solves.Select(s => s.x + "," + s.y)); }
}
