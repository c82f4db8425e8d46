/*
 * Static slots for the service helpers (platform, social, analytics, notifications, ads,
 * attribution), plus small enums for item and price types, line offsets, multiplayer packets and
 * quest states.
 */
using System;

namespace PriveLio
{
	public static class Context
	{
		/// <summary>
		/// Each slot stays null until something assigns it.
		/// </summary>
		public static global::PlatformContext BMPlatform;
		public static global::FacebookContext Facebook;
		public static global::UncleBillContext UncleBill;
		public static global::SocialPlatformContext SocialPlatformBase;
		public static global::FlurryHelper Flurry;
		public static global::RemoteNotification RemoteNotification;
		public static global::DWATTHelper DWATT;
		public static global::AdManagerV3 AdManager;
		public static global::KochavaManager KochavaHelper;
	}

	public enum ItemType : int
	{
		Cash2Item = 0,
		Action2Item,
	}

	public enum LineOffset : int
	{
		Centered = 0,
		Inner,
		Outer,
	}

	public enum PriceType : int
	{
		Cash = 0,
		Action,
	}
}

namespace PriveLio.MultiPlayer
{
	public enum PACKET : int
	{
		READY = 1,
		PLAY,
		FIN,
		REQFIN,
		REMATCH,
	}
}

namespace PriveLio.Quest
{
	public enum STATE : int
	{
		TRACKING = 0,
		ACHIEVED,
		REWARDED,
	}
}
