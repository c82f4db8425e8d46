/*
 * Builds a Data.Root with every collection filled by small factory helpers, writes it through
 * DataBuilder.Serialize into a memory stream and reads it back with Deserialize. The two objects
 * are then compared by their indented Json.NET text, so any field that is dropped, defaulted or
 * reordered changes the string and fails the test. A few direct checks on the read copy follow.
 */
using System.IO;
using Newtonsoft.Json;
using Xunit;

/// <summary>
/// The game data written through DataBuilder reads back the same, every Data type and field.
/// </summary>
public class DataBuilderTests
{
	[Fact]
	public void RootWithEveryDataTypeReadsBackAsWritten()
	{
		Data.Root root = new Data.Root();
		root.gameData = new Data.GameData { dataString = "game", dataInt = 7, key = "gameData" };
		root.packages = new Data.Package[]
		{
			Pack(0, "pack 0", true, 2),
			Pack(1, "pack 1", false, 1),
		};
		root.themes = new Data.Theme[]
		{
			new Data.Theme { id = 0, name = "Wood", ball = "WOODEN", key = "theme 0" },
			new Data.Theme { id = 1, name = "Iron", ball = "IRON", key = "theme 1" },
		};
		root.tutorial = new Data.Tutorial[]
		{
			new Data.Tutorial { id = 1, cellSizex = 2, cellSizey = 1, max = 3, pieces = Pieces(2, 30), key = "tutorial 1" },
		};
		root.solves = new Data.Solve[]
		{
			Solve(1, 0, 0, "pack 1 - Level 1"),
			Solve(2, 0, 1, "pack 1 - Level 2"),
			Solve(3, 1, 0, "pack 2 - Level 1"),
		};
		root.christmasPackages = new Data.Package[] { Pack(5, "christmas 0", true, 1) };
		root.christmasSolve = new Data.Solve[] { Solve(9, 5, 0, "christmas 1 - Level 1") };

		MemoryStream stream = new MemoryStream();
		new DataBuilder().Serialize(stream, root);
		Assert.True(stream.Length > 0);
		// Writing to a MemoryStream moves its position past the written bytes, so it must be
		// rewound before reading.
		stream.Position = 0;
		Data.Root read = (Data.Root)new DataBuilder().Deserialize(stream, null, typeof(Data.Root));

		Assert.NotSame(root, read);
		string expected = JsonConvert.SerializeObject(root, Formatting.Indented);
		string actual = JsonConvert.SerializeObject(read, Formatting.Indented);
		Assert.Equal(expected, actual);
		// The progress records stay out of the data and out of its JSON.
		Assert.DoesNotContain("record", actual);
		// Pack(0, "pack 0", true, 2) gives two levels, and level index 1 gets Pieces(3 * (2 + 1),
		// ...), which is 9 pieces.
		Assert.Equal(2, read.packages[0].levels.Length);
		Assert.Equal(9, read.packages[0].levels[1].pieces.Length);
		Assert.Equal("christmas 1 - Level 1", read.christmasSolve[0].key);
	}

	static Data.Package Pack(int id, string name, bool isLive, int levelCount)
	{
		Data.LevelInfo[] levels = new Data.LevelInfo[levelCount];
		for (int i = 0; i < levelCount; ++i)
		{
			// Values derive from the pack id and the level index. For id 1 and i 0: point 10 * 2 +
			// 0 = 20, cellSizey 2, and pieces Pieces(6, 101).
			levels[i] = new Data.LevelInfo
			{
				id = i + 1,
				cellSizex = 3,
				cellSizey = 2 + i,
				point = 10 * (id + 1) + i,
				pieces = Pieces(3 * (2 + i), 100 * id + 10 * i + 1),
				key = name + ". level " + i,
				author = "editor " + id,
			};
		}

		// The stored id is the argument plus one, so Pack(5, ...) stores id 6.
		return new Data.Package
		{
			id = id + 1,
			theme = "Wood",
			package = name,
			description = "about " + name,
			levels = levels,
			isLive = isLive,
			key = name,
		};
	}

	/// <summary>
	/// Every field of every piece is set and differs from its neighbours, so a field or piece that
	/// is lost or swapped shows in the comparison.
	/// </summary>
	static Data.pieceInfo[] Pieces(int count, int seed)
	{
		Data.pieceInfo[] pieces = new Data.pieceInfo[count];
		for (int i = 0; i < count; ++i)
		{
			// The modulo cycles make neighbouring pieces differ in every small field. For i 0 to
			// 4, type runs 1..5, jumpDir 1,2,3,4,1, warpCol 1,2,3,1,2 and num 1,2,1,2,1.
			pieces[i] = new Data.pieceInfo
			{
				x = seed + i,
				y = seed + i + 1,
				type = 1 + i % 5,
				jumpDir = 1 + i % 4,
				warpCol = 1 + i % 3,
				num = 1 + i % 2,
				answer = 2 + i,
				key = "piece " + seed + "." + i,
			};
		}

		return pieces;
	}

	static Data.Solve Solve(int id, int package, int level, string key)
	{
		Data.solveInfo[] path = new Data.solveInfo[3];
		for (int i = 0; i < path.Length; ++i)
		{
			// Each solve gets three steps. For Solve(2, 0, 1, ...) they are (2,2), (3,3) and
			// (4,4).
			path[i] = new Data.solveInfo { id = i + 1, x = id + i, y = level + i + 1, key = key + " step " + i };
		}

		return new Data.Solve { id = id, package = package, level = level, solves = path, key = key };
	}
}
