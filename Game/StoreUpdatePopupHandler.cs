/*
 * Popup telling the player an update exists and offering to open the store; the message names the
 * App Store or Google Play based on the platform's store type.
 */
using UnityEngine;

public class StoreUpdatePopupHandler : MonoBehaviour,
									IPopupWnd, IHandlerBase
{
	const string APP_NAME = "Roll The Ball!";
	
	public tk2dTextMesh description;
	public GameObject curtain;

	#region IPopupWnd member and IHandlerBase member
	
	public void DoDataExchange() { }

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("common_click");

		UpdateDescription();
	}
	
	public void OnLeavePopup()
	{
		BMSoundHelper.Play("common_click");
	}

	#endregion

	void UpdateDescription()
	{
		// Any store type other than AppleAppStore gets the Google Play wording.
		if(PriveLio.Context.BMPlatform.storeType == eStoreType.AppleAppStore)
		{
			description.text = string.Format("New version is now available!\nUpdate from {0}\n& enjoy {1} more!", "App Store", APP_NAME);
		}
		else
		{
			description.text = string.Format("New version is now available!\nUpdate from {0}\n& enjoy {1} more!", "Google Play", APP_NAME);
		}
	}

	void OnClickUpdateNow(tk2dUIItem item)
	{
		BMSoundHelper.Play("common_click");

		PriveLio.Store.UncleBill.OpenStore();
		Scene.ClosePopup("StoreUpdatePopup");
	}

	void OnCloseUpdatePopup()
	{
		BMSoundHelper.Play("common_click");

		Scene.ClosePopup("StoreUpdatePopup");
	}
}
