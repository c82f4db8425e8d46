// Stands in for the maker's framework: its platform services (the types of PriveLio.Context's slots: platform,
// sign-in, analytics, ads and the SDK wrappers) and its small global helpers (terms, tools, version, native calls).
// Ads have no video, sign-in signs the local player in, and what a person would see prints a line.
using System;
using System.Reflection;
using UnityEngine;

public static class Platform
{
	/// <summary>Fills every slot of PriveLio.Context (the game's) with a new service.</summary>
	public static void Init()
	{
		Type context = Engine.FindType("PriveLio.Context");
		if (context == null) return;
		foreach (FieldInfo f in context.GetFields(BindingFlags.Public | BindingFlags.Static))
			f.SetValue(null, Activator.CreateInstance(f.FieldType));
	}
}

/// <summary>GooglePlay is the stand-in's store (the game names only AppleAppStore).</summary>
public enum eStoreType { GooglePlay, AppleAppStore }

public class PlatformContext
{
	const string RunKey = "PLATFORM_HAS_RUN";
	public bool isFirstRun;
	public eStoreType storeType = eStoreType.GooglePlay;

	public PlatformContext()
	{
		isFirstRun = PlayerPrefs.GetInt(RunKey, 0) == 0;
		PlayerPrefs.SetInt(RunKey, 1);
		PlayerPrefs.Save();
	}
}

public class FacebookContext { }
public class FlurryHelper { }
public class RemoteNotification { }
public class KochavaManager { }

public class SocialPlatformContext
{
	public bool Authenticated { get; private set; }

	/// <summary>Signs the local player in.</summary>
	public void Authenticate(Action<bool> callback)
	{
		if (!Authenticated) Engine.Print("signed in: local player");
		Authenticated = true;
		if (callback != null) callback(true);
	}

	public void UnAuthenticate()
	{
		if (Authenticated) Engine.Print("signed out");
		Authenticated = false;
	}

	public void ShowAchievementsUI() { Engine.Print("achievements shown"); }
	public void ShowLeaderboardUI() { Engine.Print("leaderboards shown"); }
	public string GetSocialKey(string key) { return key; }
}

/// <summary>Analytics: each event prints a line.</summary>
public class DWATTHelper
{
	public static void startStageEvent(string stageInfo) { Engine.Print("analytics: stage started " + stageInfo); }
	public static void endStageEvent(bool cleared, int value) { Engine.Print("analytics: stage ended cleared=" + cleared + " value=" + value); }
	public static void logEvent(string eventName, string info, int value) { Engine.Print("analytics: " + eventName + " " + info + " " + value); }
}

public class AdManagerV3
{
	public enum AdType { Interstitial, Video }

	/// <summary>The shown banner (its class is not named in the game).</summary>
	public class Banner
	{
		public void Show() { Engine.Print("ads: banner shown"); }
	}

	/// <summary>Only a test sets this: the ad service then has a video to play.</summary>
	public static bool VideosEnabled;

	static AdManagerV3() { Engine.OnReset += () => VideosEnabled = false; }

	public Action<AdType> OnShown, OnClosed;
	readonly Banner banner = new Banner();
	public Banner CurrentBanner { get { return banner; } }

	public void Run() { Engine.Print("ads: running"); }
	public void Stop() { Engine.Print("ads: stopped"); }
	public void SkipInterstitial(int seconds) { Engine.Print("ads: no interstitial for " + seconds + " s"); }
	public void BannerReload() { Engine.Print("ads: banner reloaded"); }

	public bool IsPossibleToShowVideo()
	{
		Engine.Print(VideosEnabled ? "ads: a video is ready" : "ads: no video ready");
		return VideosEnabled;
	}

	public void ShowVideo(string zone, Action<bool> onResult)
	{
		if (!VideosEnabled)
		{
			Engine.Print("ads: no video to show (" + zone + ")");
			if (onResult != null) onResult(false);
			return;
		}
		Engine.Print("ads: video played (" + zone + ")");
		if (OnShown != null) OnShown(AdType.Video);
		if (OnClosed != null) OnClosed(AdType.Video);
		if (onResult != null) onResult(true);
	}
}

public static class BannerAnchor
{
	static BannerAnchor() { Engine.OnReset += () => BannerActive = true; }
	public static bool BannerActive { get; set; } = true;
}

public static class AndroidExt
{
	static int volume = 10;
	static AndroidExt() { Engine.OnReset += () => volume = 10; }
	public static int GetMediaVolume() { return volume; }
	public static void SetMediaVolume(int volume)
	{
		AndroidExt.volume = volume;
		Engine.Print("media volume: " + volume);
	}
}

public static class BMTerms
{
	public static bool IsTermsAgree() { return true; }
	public static void ShowTerms() { Engine.Print("terms shown"); }
}

public static class BMTool
{
	/// <summary>One of 0 .. count-1.</summary>
	public static int GetUniqueIndex(int count) { return count <= 0 ? 0 : Engine.Random.Next(count); }
	/// <summary>One of min .. max-1.</summary>
	public static int Rand(int min, int max) { return max <= min ? min : Engine.Random.Next(min, max); }
}

public static class InstallVersion
{
	public static new string ToString() { return "1.0.14"; }
}

public static class NativeInterface
{
	/// <summary>Host: set once the game asked to quit.</summary>
	public static bool Quit;

	static NativeInterface() { Engine.OnReset += () => Quit = false; }

	public static void ApplicationQuit()
	{
		Engine.Print("quit");
		Quit = true;
	}
}
