/*
 * Mobile ads client contract: app-ID initialization plus audio volume, mute and iOS pause
 * settings.
 */
namespace GoogleMobileAds.Common
{
	public interface IMobileAdsClient
	{
		void Initialize(string appId);
		void SetApplicationVolume(float volume);
		void SetApplicationMuted(bool muted);
		void SetiOSAppPauseOnBackground(bool pause);
	}
}
