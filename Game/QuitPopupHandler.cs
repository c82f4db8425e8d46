/*
 * Quit confirmation: the close and play buttons and escape close it with "close", the quit button
 * calls NativeInterface.ApplicationQuit, and leaving shows the banner ad unless UncleBill.IsRich
 * is true.
 */
using System;
using PriveLio;
using UnityEngine;

public class QuitPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	public Transform content;

	public void DoDataExchange()
	{

	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("common_click");
	}

	public void OnLeavePopup()
	{
		// The banner is shown again on every close unless IsRich is true.
		if (!PriveLio.Store.UncleBill.IsRich)
		{
			PriveLio.Context.AdManager.CurrentBanner.Show();
		}
	}

	void OnClick(tk2dUIItem item)
	{
		var name = item.gameObject.name;

		if (name.Equals("closeBtn"))
		{
			Scene.ClosePopup("QuitPopup", "close");
		}
		else if (name.Equals("playBtn"))
		{
			Scene.ClosePopup("QuitPopup", "close");
		}
		else if (name.Equals("quitBtn"))
		{
			NativeInterface.ApplicationQuit();
		}

		BMSoundHelper.Play("common_click");
	}

	void OnEscape()
	{
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("QuitPopup", "close");
	}
}
