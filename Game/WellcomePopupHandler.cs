/*
 * Welcome-back popup that stores today's date, then awards 160 coins with a fly-to-counter
 * animation and closes after 2.5 seconds when OK or escape is pressed.
 */
using System;
using UnityEngine;
using PriveLio.Diagnostics;

public class WellcomePopupHandler : MonoBehaviour,
								IPopupWnd, IHandlerBase
{
	[SerializeField]
	Camera	cam;
	[SerializeField]
	GameObject	curtain;

	public coinInfo coinInfo;
	public tk2dSprite coinImg;
	bool isGain;
	int amount;
	string type = string.Empty;
	
	#region IPopupWnd member and IHandlerBase member
	
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		Debugger.Assert(param != null);
		
		coinInfo.SetDepth(-12f);
		isGain = false;
		amount = 160;

		// Local date as yyyy/MM/dd, saved immediately under WELCOMEBACK.
		string dateTime = DateTime.Now.ToString("yyyy/MM/dd");
		PlayerPrefs.SetString("WELCOMEBACK", dateTime);
		PlayerPrefs.Save();
		BMSoundHelper.Play("common_click");
	}
	
	public void OnLeavePopup()
	{
	}
	#endregion
	
	System.Collections.IEnumerator coClosePopup()
	{
		// isGain lets the reward run once even if OK and escape are both pressed.
		if(isGain == false)
			isGain = true;
		else
			yield break;
		coinInfo.MoveCoin(coinImg.transform.position, amount);

		yield return new WaitForSeconds(2.5f);
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("WellcomePopup");
	}

	void OnClick(tk2dUIItem item)
	{
		string name = item.gameObject.name;
		
		// Only the object named okBtn triggers the reward.
		if(name.Equals("okBtn"))
		{
			StartCoroutine(coClosePopup());
		}
	}

	void OnEscape()
	{
		StartCoroutine(coClosePopup());
	}
}
