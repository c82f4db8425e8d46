/*
 * Types for the Audience Network ad bridge: banner sizes, callback delegates for banner,
 * interstitial, native and rewarded-video ads, and an interface for test-device and URL-prefix
 * settings. Each ad kind has a public callback pair without an id and an internal pair that takes
 * an int uniqueId, so one internal handler can serve several ad instances.
 */
namespace AudienceNetwork
{
	public enum AdSize : int
	{
		BANNER_HEIGHT_50 = 0,
		BANNER_HEIGHT_90,
		RECTANGLE_HEIGHT_250,
	}

	public delegate void FBAdViewBridgeCallback();
	public delegate void FBAdViewBridgeErrorCallback(string error);
	/// <summary>
	/// The internal "External" delegates carry uniqueId as their first argument, and an error
	/// string where there is one.
	/// </summary>
	internal delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);
	internal delegate void FBAdViewBridgeExternalCallback(int uniqueId);

	public delegate void FBInterstitialAdBridgeCallback();
	public delegate void FBInterstitialAdBridgeErrorCallback(string error);
	internal delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);
	internal delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);

	public delegate void FBNativeAdBridgeCallback();
	public delegate void FBNativeAdBridgeErrorCallback(string error);
	internal delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);
	internal delegate void FBNativeAdBridgeExternalCallback(int uniqueId);
	/// <summary>
	/// Receives a single bool that reports whether native-ad validation succeeded.
	/// </summary>
	public delegate void FBNativeAdHandlerValidationCallback(bool success);

	public delegate void FBRewardedVideoAdBridgeCallback();
	public delegate void FBRewardedVideoAdBridgeErrorCallback(string error);
	internal delegate void FBRewardedVideoAdBridgeErrorExternalCallback(int uniqueId, string error);
	internal delegate void FBRewardedVideoAdBridgeExternalCallback(int uniqueId);

	internal interface IAdSettingsBridge
	{
		void addTestDevice(string deviceID);
		void setUrlPrefix(string urlPrefix);
	}
}
