/*
 * Drives the settings popup: on entry it syncs the SFX and BGM toggles from the sound helper's
 * flags, and the toggle handlers write those flags back. Button clicks are routed by the clicked
 * object's name to close this popup or to open the how-to-play or ball popups.
 */
using System;
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;

public class SettingPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{

	[SerializeField] private Camera cam;

	[SerializeField] private GameObject curtain;

	public tk2dUIToggleButton sfxToggle;

	public tk2dUIToggleButton bgmToggle;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup (object param)
	{
		BMSoundHelper.Play("common_click");

		// The toggles are set from the stored flags on each entry, so the popup always shows the
		// current sound state.
		this.sfxToggle.IsOn = BMSoundHelper.EnableSFX;
		this.bgmToggle.IsOn = BMSoundHelper.EnableBGM;
	}

	public void OnLeavePopup()
	{
	}

	private void OnToggleSFX()
	{
		BMSoundHelper.EnableSFX = this.sfxToggle.IsOn;
		BMSoundHelper.Play("common_click");
	}

	private void OnToggleBGM()
	{
		BMSoundHelper.EnableBGM = this.bgmToggle.IsOn;
		BMSoundHelper.Play("common_click");

		// Intro music is restarted only when BGM has just been turned on.
		if( BMSoundHelper.EnableBGM ) {
			BMSoundHelper.PlayBGM("bgm_intro");		
		}
	}

	private void OnToggleNoti()
	{
		BMSoundHelper.Play("common_click");
	}

	public void OnClick( tk2dUIItem item )
	{
		Debugger.Assert(item != null);
		string name = item.gameObject.name;
		

		if( name.Equals("closeBtn") ) {
			Scene.ClosePopup("SettingPopup");
		}
		else if( name.Equals("howToPlay") ) {
			Scene.ShowPopup("HowToPlayPopup");		
		}
		else if( name.Equals("skin") ) {
			Scene.ShowPopup("BallsPopup");	
		}
		else if( name.Equals("back") ) {
			Scene.ClosePopup("SettingPopup");
		}

		BMSoundHelper.Play("common_click");
	}

	void OnEscape()
	{
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("SettingPopup");
	}
}
