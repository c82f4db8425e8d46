/// <summary>
/// Vungle ad orientation and gender; VungleGender uses -1 for None.
/// </summary>
public enum VungleAdOrientation : int
{
	AutoRotate = 0,
	MatchVideo,
}

public enum VungleGender : int
{
	None = -1,
	Male = 0,
	Female,
}
