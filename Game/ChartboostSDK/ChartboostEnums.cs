/*
 * Chartboost click errors, level types and status-bar behaviours; CBLevelType starts numbering at
 * 1.
 */
namespace ChartboostSDK
{
	public enum CBClickError : int
	{
		UriInvalid = 0,
		UriUnrecognized,
		AgeGateFailure,
		Internal,
	}

	public enum CBLevelType : int
	{
		HIGHEST_LEVEL_REACHED = 1,
		CURRENT_AREA,
		CHARACTER_LEVEL,
		OTHER_SEQUENTIAL,
		OTHER_NONSEQUENTIAL,
	}

	public enum CBStatusBarBehavior : int
	{
		Ignore = 0,
		RespectButtons,
		Respect,
	}
}
