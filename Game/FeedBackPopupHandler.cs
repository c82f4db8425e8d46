/*
 * Shows a feedback prompt: the close and no-thanks buttons simply close it, while the send button
 * calls SendFeedback and closes with "thankyou" as the close result.
 */
using System;
using UnityEngine;

public class FeedBackPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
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
			Scene.ClosePopup("FeedBackPopup");
		}
		else if (name.Equals("nothanksBtn"))
		{
			Scene.ClosePopup("FeedBackPopup");
		}
		else if (name.Equals("sendBtn"))
		{
			// Feedback is sent before closing so the "thankyou" result only follows a send.
			SeltaVex.Share.SendFeedback();
			Scene.ClosePopup("FeedBackPopup", "thankyou");
		}
	}

	void OnEscape()
	{
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("FeedBackPopup");
	}
}
