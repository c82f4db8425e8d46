using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the player, as a person does, in a fresh working folder that holds a copy of
/// the project's Assets (so saved progress and written files stay there).
/// </summary>
public class Harness
{
	public readonly StringWriter Output = new StringWriter();
	public readonly string Folder;
	readonly string scene;
	public Player Player;

	public Harness(string scene = "EmptyScene", int seed = 1)
	{
		this.scene = scene;
		Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Copy(Path.Combine(Root, "Assets"), Path.Combine(Folder, "Assets"));
		Environment.SetEnvironmentVariable("RANDOM_SEED", seed.ToString());
		Boot();
	}

	/// <summary>The project's folder, found from this file's place in it.</summary>
	static string Root { get { return Path.GetDirectoryName(Path.GetDirectoryName(SourceFile())); } }

	static string SourceFile([CallerFilePath] string file = "") { return file; }

	static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		foreach (var d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
	}

	void Boot()
	{
		// A new run of the program reads the data anew.
		var loaded = typeof(DataContainer<Data.Root>).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static);
		((Dictionary<string, Data.Root>)loaded.GetValue(null)).Clear();
		Player = new Player(Output, Folder);
		Player.Start(scene);
	}

	/// <summary>Runs the commands; returns what they printed.</summary>
	public string Run(params string[] commands)
	{
		int from = Output.GetStringBuilder().Length;
		foreach (var c in commands) Player.Execute(c);
		return Output.ToString().Substring(from);
	}

	/// <summary>Ends the run (saving, as end of input does) and starts the program again.</summary>
	public void Restart()
	{
		Player.Stop();
		Boot();
	}

	public string Prefs { get { return File.ReadAllText(Path.Combine(Folder, "PlayerPrefs.json")); } }
}
