/*
 * Simple notice popup with one OK button; OK and the escape key both play a click and close it by
 * name, and entering it plays a click too.
 */
using UnityEngine;

public class TryAgainPopupHandler : MonoBehaviour,
								IPopupWnd, IHandlerBase
{
	[SerializeField]
	Camera	cam;
	[SerializeField]
	GameObject	curtain;

	#region IPopupWnd member and IHandlerBase member
	
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("common_click");
	}
	
	public void OnLeavePopup()
	{
	}
	#endregion

	

	void OnClickOK()
	{
		BMSoundHelper.Play("common_click");

		Scene.ClosePopup("TryAgainPopup");
	}

	void OnEscape()
	{
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("TryAgainPopup");
	}
}
