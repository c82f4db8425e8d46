/*
 * Asks whether the player is enjoying the game. Each showing adds one to the "RATE" counter in
 * PlayerPrefs. The close button, the not-really button and escape all close with "feedback", and
 * only the love-it button closes with "rateus".
 */
using System;
using UnityEngine;

public class HavingFunPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		// The counter starts from 0 when the key is missing and is saved right away.
		int rate = PlayerPrefs.GetInt("RATE", 0);
		PlayerPrefs.SetInt("RATE", rate + 1);
		PlayerPrefs.Save();

		BMSoundHelper.Play("common_click");
	}

	public void OnLeavePopup()
	{
	}

	void OnClick(tk2dUIItem item)
	{
		var name = item.gameObject.name;

		BMSoundHelper.Play("common_click");

		if (name.Equals("closeBtn"))
		{
			Scene.ClosePopup("HavingFunPopup", "feedback");
		}
		else if (name.Equals("notReallyBtn"))
		{
			Scene.ClosePopup("HavingFunPopup", "feedback");
		}
		else if (name.Equals("loveItBtn"))
		{
			Scene.ClosePopup("HavingFunPopup", "rateus");
		}
	}

	void OnEscape()
	{
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("HavingFunPopup", "feedback");
	}
}
