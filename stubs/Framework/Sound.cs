// Stands in for the maker's framework: BMSoundHelper, its sound and music player. Nothing is heard; each
// sound or tune played prints a line. The on/off switches are kept in PlayerPrefs (SOUND_SFX, SOUND_BGM).
using System.Collections.Generic;
using UnityEngine;

public static class BMSoundHelper
{
	const string SfxKey = "SOUND_SFX", BgmKey = "SOUND_BGM";
	static string music;
	static readonly HashSet<string> loops = new HashSet<string>();

	static BMSoundHelper() { Engine.OnReset += () => { music = null; loops.Clear(); }; }

	public static bool EnableSFX
	{
		get { return PlayerPrefs.GetInt(SfxKey, 1) != 0; }
		set
		{
			PlayerPrefs.SetInt(SfxKey, value ? 1 : 0);
			PlayerPrefs.Save();
			if (!value) foreach (string name in new List<string>(loops)) Stop(name);
		}
	}

	public static bool EnableBGM
	{
		get { return PlayerPrefs.GetInt(BgmKey, 1) != 0; }
		set
		{
			PlayerPrefs.SetInt(BgmKey, value ? 1 : 0);
			PlayerPrefs.Save();
			if (!value) StopBGM();
		}
	}

	/// <summary>A looping sound plays until stopped; a single one is over at once.</summary>
	public static void Play(string name, bool loop = false, float volume = 1)
	{
		if (!EnableSFX) return;
		Engine.Print("sound: " + name + (loop ? " (loop)" : ""));
		if (loop) loops.Add(name);
	}

	public static void Stop(string name)
	{
		if (loops.Remove(name)) Engine.Print("sound stopped: " + name);
	}

	public static bool IsPlaying(string name) { return name == music || loops.Contains(name); }

	/// <summary>The extra arguments' meaning is not visible in the game.</summary>
	public static void PlayBGM(string name, int arg1 = 0, bool arg2 = false, bool arg3 = false)
	{
		if (!EnableBGM) return;
		music = name;
		Engine.Print("music: " + name);
	}

	public static void StopBGM()
	{
		if (music == null) return;
		Engine.Print("music stopped: " + music);
		music = null;
	}

	public static void StopBGM(int arg1, bool arg2, float arg3) { StopBGM(); }
}
