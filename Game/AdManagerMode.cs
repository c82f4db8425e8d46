/*
 * Ad kind bit flags (1, 16, 256), combinable with bitwise OR.
 */
using UnityEngine;
using PriveLio.Diagnostics;
using SeltaVex;

using GoogleMobileAds;

public static class AdManagerMode
{
	public const int Banner = 1<<0;
	public const int Interstitial = 1<<4;
	public const int Video = 1<<8;
}
