/*
 * Value sets for the AdColony ad service: demographic metadata, ad orientation, zone type,
 * in-app-purchase engagement and publisher-service status. Each plain enum numbers its members
 * from 0 upward, so a member's int is its position.
 */
using System;

namespace AdColony
{
	public enum AdMetadataEducationLevelType : int
	{
		Unknown = 0,
		GradeSchool,
		SomeHighSchool,
		HighSchool,
		SomeCollege,
		AssociateDegree,
		BachelorDegree,
		GraduateDegree,
	}

	public enum AdMetadataGenderType : int
	{
		Unknown = 0,
		Male,
		Female,
	}

	public enum AdMetadataMaritalStatusType : int
	{
		Unknown = 0,
		Single,
		Married,
	}

	public enum AdOrientationType : int
	{
		AdColonyOrientationPortrait = 0,
		AdColonyOrientationLandscape,
		AdColonyOrientationAll,
	}

	public enum AdZoneType : int
	{
		AdColonyZoneTypeInterstitial = 0,
		AdColonyZoneTypeBanner,
		AdColonyZoneTypeNative,
	}

	public enum AdsIAPEngagementType : int
	{
		AdColonyIAPEngagementEndCard = 0,
		AdColonyIAPEngagementOverlay,
	}

	/// <summary>
	/// Notification kinds are bit flags that can be combined, for example Toast | Modal = 3, with
	/// None = 0 meaning no kind.
	/// </summary>
	[Flags]
	public enum PubServicesNotificationType : int
	{
		None = 0,
		Toast = 1,
		Modal = 2,
	}

	/// <summary>
	/// Push kinds are separate bits (1, 2, 4), so Badge | Alert = 5 and all three together = 7.
	/// </summary>
	[Flags]
	public enum PubServicesPushNotificationType : int
	{
		None = 0,
		Badge = 1,
		Sound = 2,
		Alert = 4,
	}

	public enum PubServicesStatusType : int
	{
		Unknown = 0,
		Unavailable,
		Connecting,
		Available,
		Invisible,
		Maintenance,
		Disabled,
		Banned,
	}
}
