/*
 * Shows one of two in-game tutorial overlays, chosen by a string parameter, "restart" or "undo".
 * Entry resets the description position and hides every element. The chosen setup then writes its
 * text, positions its button and arrow, sets a PlayerPrefs flag for that tutorial and shows those
 * pieces. Tapping the highlighted button calls the matching method on GameManager.BM and closes
 * the popup.
 */
using System;
using UnityEngine;
using PriveLio;

public class Tutorial2PopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{


	[SerializeField] private Camera cam;

	[SerializeField] private GameObject curtain;

	public tk2dTextMesh description;
	public GameObject arrow;
	public GameObject reStart;
	public GameObject unDo;


	string type = string.Empty;
	
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup (object param)
	{
		description.gameObject.transform.localPosition = new UnityEngine.Vector3 ( 0 , -3.85f , -1 );
		reStart.SetActive( false );
		unDo.SetActive ( false );
		description.gameObject.SetActive( false );
		arrow.SetActive( false );

		// Any other value, including null, matches no case and leaves everything hidden.
		type = (string)param;

		switch (type) {
		case "restart" :
			restartTuto();
			break;
		case "undo" :
			unDoTuto();
			break;
		}


	}

	public void OnLeavePopup()
	{
	}


	void restartTuto() {

		description.text = string.Format( "Clear all the tiles!\nTry to touch the Restart Button." );
		reStart.transform.localPosition = new UnityEngine.Vector3 ( -4.66f , -6.94f , -1 );
		// Both setups share one arrow, so it is flipped here and unflipped for undo.
		arrow.GetComponent<tk2dSprite>().FlipX = true;
		arrow.transform.localPosition = new UnityEngine.Vector3 ( -0.95f , -6.57f , -1 );

		PlayerPrefs.SetInt("tutorial2restart",1);
		PlayerPrefs.Save();

		description.gameObject.SetActive( true );
		arrow.SetActive( true );
		reStart.SetActive( true );

	}

	void unDoTuto() {

		description.text = string.Format( "If you get stuck,\nTry to touch the Undo Button." );
		unDo.transform.localPosition = new UnityEngine.Vector3 ( 0.02f , -6.94f , -1 );
		arrow.GetComponent<tk2dSprite>().FlipX = false;
		arrow.transform.localPosition = new UnityEngine.Vector3 ( -3.54f , -6.41f , -1 );

		PlayerPrefs.SetInt("tutorial2undo",1);
		PlayerPrefs.Save();

		description.gameObject.SetActive( true );
		arrow.SetActive( true );
		unDo.SetActive( true );
	}

	public void OnClickMask(tk2dUIItem item) {

		// Routing goes by object name, so the button objects must be named reStart and unDo.
		string name = item.gameObject.name;
		
		if( name.Equals("reStart") ) {
			GameManager.BM.ClickRestart();
			Scene.ClosePopup("Tutorial2Popup");
		}
		else if( name.Equals("unDo") ) {
			GameManager.BM.ClickUnDo();
			Scene.ClosePopup("Tutorial2Popup");
		}
	}
}
