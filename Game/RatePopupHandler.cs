/*
 * Rate prompt: the sure button opens the store through UncleBill.OpenStore and closes with
 * "thankyou", while the close and no-thanks buttons and escape close it with no result.
 */
using System;
using UnityEngine;

public class RatePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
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
			Scene.ClosePopup("RatePopup");
		}
		else if (name.Equals("noThanksBtn"))
		{
			Scene.ClosePopup("RatePopup");
		}
		else if (name.Equals("sureBtn"))
		{
			// The store is opened before closing so that the "thankyou" result only follows that
			// call.
			PriveLio.Store.UncleBill.OpenStore(null, true);

			Scene.ClosePopup("RatePopup", "thankyou");
		}

	}

	void OnEscape()
	{
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("RatePopup");
	}
}
