/*
 * Shows a thank-you or bonus reward popup chosen by the first element of an object-array
 * parameter, "RATE" or "BONUS". On entry it fills the texts, sets the coin amount and writes a
 * PlayerPrefs flag. The OK button or escape then animates the coins into the counter, waits 2.5
 * seconds and closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;

public class ThankyouPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{


	[SerializeField] private Camera cam;

	[SerializeField] private GameObject curtain;

	public tk2dTextMesh title;
	public tk2dTextMesh description;
	public tk2dTextMesh txtCoin;
	public coinInfo coinInfo;
	public tk2dSprite coinImg;

	/// <summary>
	/// Guards the close coroutine, so repeated OK or escape presses award the coins and close the
	/// popup only once.
	/// </summary>
	bool isGain;
	int amount;

	string type = string.Empty;
	
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup (object param)
	{
		Debugger.Assert( param != null );

		object[] ps = param as object[];
		type = (string)ps[0];

		this.coinInfo.SetDepth(-12);


		SetContents(type);
		isGain = false;

		// Any other type leaves amount at its previous value and writes no flag.
		if( type.Equals ( "RATE" ) ) {
			amount = 50;
			UnityEngine.PlayerPrefs.SetInt("RATE",2);
			UnityEngine.PlayerPrefs.Save();
		}
		else if( type.Equals ( "BONUS" ) ) {
			amount = 100;
			UnityEngine.PlayerPrefs.SetInt("BONUS",1);
			UnityEngine.PlayerPrefs.Save();
		}

		BMSoundHelper.Play("common_click");
	}

	public void OnLeavePopup()
	{
	}

	void SetContents( string _type ) {

		if( _type.Equals("RATE") ) {
			// The coin text here is fixed and must match the amount set in OnEnterPopup.
			this.title.text = string.Format("Thank You!");
			this.description.text = string.Format("Thank you for your time.\nHere's a little gift for you.");
			this.txtCoin.text = string.Format("50");
		}
		else if( _type.Equals("BONUS") ) {
			this.title.text = string.Format("Bonus Reward");
			this.description.text = string.Format("Don't give up!\nWe've got a present for you!");
			this.txtCoin.text = string.Format("100");
		}

	}

	IEnumerator coClosePopup() {
		if( !isGain ) {
			isGain = true;
			this.coinInfo.MoveCoin( coinImg.transform.position , amount );
			yield return new WaitForSeconds(2.5f);
			BMSoundHelper.Play("common_click");
			Scene.ClosePopup("ThankyouPopup");
		}
	}

	void OnClick( tk2dUIItem item )
	{
		string name = item.gameObject.name;

		if( name.Equals("okBtn") ) {		
			
			StartCoroutine( coClosePopup() );
		}

	}

	void OnEscape()
	{
		StartCoroutine( coClosePopup() );
	}

}
