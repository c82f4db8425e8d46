/*
 * Google Play social popup: on entry it shows the sign-in button unless offline, and its buttons
 * open the achievements or leaderboard UI, signing in first when needed. SetButton keeps the
 * layout consistent, hiding the sign-in button and raising the remaining buttons when signed out
 * or offline. Each social action returns silently when there is no network, and locks the scene
 * while an authentication request is pending.
 */
using UnityEngine;

public class SocialPopupHandler : MonoBehaviour,
								IPopupWnd, IHandlerBase
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	public tk2dTextMesh title;
	public GameObject signBtn;
	public GameObject btnParent;

	#region IPopupWnd member and IHandlerBase member

	public void DoDataExchange() { }

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("common_click");

		title.text = string.Format("Google Play");
		GoogleSignIn();
	}
	
	public void OnLeavePopup() { }
	#endregion

	void GoogleSignIn()
	{
		SetButton(true);

		// Offline: switch to the layout without the sign-in button.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			SetButton(false);
			return;
		}
	}

	/// <summary>
	/// true shows signBtn with btnParent at its origin; false hides signBtn and moves btnParent up
	/// 1.2 units to close the gap.
	/// </summary>
	void SetButton(bool isSignIn)
	{
		if(isSignIn)
		{
			signBtn.SetActive(true);
			btnParent.transform.localPosition = Vector3.zero;
			return;
		}
		signBtn.SetActive(false);
		btnParent.transform.localPosition = new Vector3(0f, 1.2f, 0f);
	}

	void GoogleAchievement()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}

		// Unauthenticated: lock the scene while sign-in runs; the callback unlocks first so a
		// failure also releases the lock, and only success syncs achievements before showing the
		// UI.
		if(PriveLio.Context.SocialPlatformBase.Authenticated == false)
		{
			Scene.Lock();

			PriveLio.Context.SocialPlatformBase.Authenticate((success) =>
			{
				Scene.Unlock();
				if(success)
				{
					// Restores the sign-in layout before syncing and showing achievements.
					SetButton(true);
					AchievementReporter.SyncAchievement();
					PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
				}
				else
				{
					Debug.LogWarning("SocialInit Fail");
				}
			});
		}
		else
		{
			AchievementReporter.SyncAchievement();
			PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
		}
	}

	void IosAchievement()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}

		if(PriveLio.Context.SocialPlatformBase.Authenticated == false)
		{
			Scene.Lock();

			PriveLio.Context.SocialPlatformBase.Authenticate((success) =>
			{
				Scene.Unlock();

				if(success)
				{
					AchievementReporter.SyncAchievement();
					PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
					PriveLio.Context.SocialPlatformBase.Authenticate(null);
				}
				else
				{
					Debug.LogWarning("SocialInit Fail");
				}
			});
		}
		else
		{
			AchievementReporter.SyncAchievement();
			PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
		}
	}

	void GoogleLeaderboard()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}

		// Same flow as GoogleAchievement, syncing leaderboard data and showing the leaderboard UI
		// instead.
		if(PriveLio.Context.SocialPlatformBase.Authenticated == false)
		{
			Scene.Lock();

			PriveLio.Context.SocialPlatformBase.Authenticate((success) =>
			{
				Scene.Unlock();

				if(success)
				{
					SetButton(true);
					LeaderboardReporter.SyncLeaderBoard();
					PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();
				}
				else
				{
					Debug.LogWarning("SocialInit Fail");
				}
			});
		}
		else
		{
			LeaderboardReporter.SyncLeaderBoard();
			PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();
		}
	}

	void IosLeaderboard()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}

		if(PriveLio.Context.SocialPlatformBase.Authenticated == false)
		{
			Scene.Lock();

			PriveLio.Context.SocialPlatformBase.Authenticate((success) =>
			{
				Scene.Unlock();
				if(success)
				{
					LeaderboardReporter.SyncLeaderBoard();
					PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();
					PriveLio.Context.SocialPlatformBase.Authenticate(null);
				}
				else
				{
					Debug.LogWarning("SocialInit Fail");
				}
			});
		}
		else
		{
			LeaderboardReporter.SyncLeaderBoard();
			PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();
		}
	}
	
	/// <summary>
	/// Both social buttons route to the Google Play flows.
	/// </summary>
	void OnClickAchievement()
	{
		GoogleAchievement();
	}

	void OnClickLeaderboard()
	{
		GoogleLeaderboard();
	}

	/// <summary>
	/// Signs out, then hides the sign-in button and raises the remaining buttons.
	/// </summary>
	void OnClickSignOut()
	{
		BMSoundHelper.Play("common_click");

		PriveLio.Context.SocialPlatformBase.UnAuthenticate();

		SetButton(false);
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("SocialPopup");
	}

	void OnEscape()
	{
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("SocialPopup");
	}
}
