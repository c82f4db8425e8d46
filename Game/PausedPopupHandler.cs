/*
 * Pause menu: the sound toggles are loaded from BMSoundHelper on entry and written back each time
 * they change. The close button and escape close with false, the back button closes with true, and
 * the how-to-play and skin buttons open other popups while this one stays open.
 */
using System;
using PriveLio.Diagnostics;
using static PriveLio.Context;
using PriveLio;
using UnityEngine;

public class PausedPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	public tk2dUIToggleButton sfxToggle;
	public tk2dUIToggleButton bgmToggle;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("common_click");
		// The toggles mirror the current sound settings so that they open in the right state.
		sfxToggle.IsOn = BMSoundHelper.EnableSFX;
		bgmToggle.IsOn = BMSoundHelper.EnableBGM;
	}

	public void OnLeavePopup()
	{
	}

	void OnToggleSFX()
	{
		BMSoundHelper.EnableSFX = sfxToggle.IsOn;
		BMSoundHelper.Play("common_click");
	}

	void OnToggleBGM()
	{
		BMSoundHelper.EnableBGM = bgmToggle.IsOn;
		BMSoundHelper.Play("common_click");

		// The game music is restarted only when it has just been switched on.
		if (BMSoundHelper.EnableBGM)
		{
			BMSoundHelper.PlayBGM("bgm_play");
		}
	}

	void OnClick(tk2dUIItem item)
	{
		var name = item.gameObject.name;

		if (name.Equals("closeBtn"))
		{
			Scene.ClosePopup("PausedPopup", false);
		}
		else if (name.Equals("howToPlay"))
		{
			// Opened on top of the pause popup without closing it.
			Scene.ShowPopup("HowToPlayPopup");
		}
		else if (name.Equals("skin"))
		{
			Scene.ShowPopup("BallsPopup");
		}
		else if (name.Equals("back"))
		{
			Scene.ClosePopup("PausedPopup", true);
		}

		BMSoundHelper.Play("common_click");
	}

	void OnEscape()
	{
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("PausedPopup", false);
	}
}
