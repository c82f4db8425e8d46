/*
 * Popup that offers a rewarded video: after a successful view it flies 30 coins toward the coin
 * display, records the reward, and closes itself 2.5 seconds later. OnClickWatch starts the ad,
 * its callback starts coClosePopup, and isShowAd then blocks manual closing so the reward sequence
 * finishes first.
 */
using UnityEngine;

public class RewardVideoPopupHandler : MonoBehaviour,
									 IPopupWnd, IHandlerBase
{
	[SerializeField]
	Camera	cam;
	[SerializeField]
	GameObject	curtain;

	public tk2dSprite coinImg;
	public coinInfo coinInfo;
	bool isGain;
	bool isShowAd;

	#region IPopupWnd member and IHandlerBase member
	
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("common_click");
		isGain = false;
		isShowAd = false;
		coinInfo.SetDepth(-12f);
	}
	
	public void OnLeavePopup()
	{
	}

	/// <summary>
	/// isGain makes the reward run once per opening; OnEnterPopup resets it.
	/// </summary>
	System.Collections.IEnumerator coClosePopup()
	{
		if(isGain == false)
			isGain = true;
		else
			yield break;

		coinInfo.MoveCoin(coinImg.transform.position, 30);
		coinInfo.SetDepth(-12f);
		RewardAd.SetRewardInfo();
		
		yield return new WaitForSeconds(2.5f);
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("RewardVideoPopup");
	}
	#endregion
	void OnClickWatch()
	{
		BMSoundHelper.Play("common_click");

		// Offline: show TryAgainPopup instead of requesting an ad.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Scene.ShowPopup("TryAgainPopup");
			return;
		}
		Scene.SendMessage<PlaySceneHandler>("SetBoolAd");
		PriveLio.Context.AdManager.ShowVideo("rvzone",
		(result) =>
		{
			if(result)
			{
				isShowAd = true;
				StartCoroutine(coClosePopup());
				PriveLio.Context.AdManager.BannerReload();
			}
			else
			{
				isShowAd = false;
			}
		});
	}

	void OnClickClose()
	{
		if(isShowAd)
			return;

		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("RewardVideoPopup");
	}

	void OnEscape()
	{
		if(isShowAd)
			return;

		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("RewardVideoPopup");
	}
}
