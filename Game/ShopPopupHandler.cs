/*
 * Runs the shop popup: it refreshes the coin display on entry, restores earlier non-consumable
 * purchases, and buys either the ad-free item or coin packs. Each purchase locks the scene with a
 * loading message and asks the billing class to buy by price ID. In the callback it stops ads,
 * credits the wallet from the item's first reward, saves and unlocks. Coin pack items are looked
 * up by an ID built from the pack size.
 */
using System;
using Newtonsoft.Json;

using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Store;
using PriveLio.LitJson;

public class ShopPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{

	[SerializeField] private Camera cam;

	[SerializeField] private GameObject curtain;

	public coinInfo coinInfo;

	tk2dTextMesh coin;

	BoxCollider AdCollider;

	MeshRenderer AdBlockrender;
		
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup (object param)
	{
		BMSoundHelper.Play("common_click");
		UpdateCoin();
		
		this.coinInfo.SetDepth(-12);

	}

	public void OnLeavePopup()
	{
	}

	void OnClick( tk2dUIItem item )
	{
		string name = item.gameObject.name;
	
		if (name.Equals ("closeBtn")) {
			Scene.ClosePopup ("ShopPopup","close");
		} 
		else if( name.Equals("restoreBtn") ) {
			Scene.Lock ("Loading...");
			// The callback receives the restored price IDs, or null, and unlocks the scene first
			// either way.
			UncleBill.RestoreAllPurchases( delegate (string[] items) {
				Scene.Unlock ();
				if (items != null) {
					foreach( string priceID in items ) {
						ShopItem shopItem = Context.UncleBill.GetShopItemByPriceID( priceID );
						if( shopItem != null && !shopItem.consumable ) {
							Context.AdManager.Stop();												               
							ShopItem.Package reward = shopItem.rewards[0];
							InventoryItem inventoryItem = Wallet.Get( reward.itemId );
							// A restored item is granted only if the wallet lacks its first
							// reward's item or holds zero of it, so repeated restores don't stack
							// the reward.
							if ( ( inventoryItem == null ) || ( inventoryItem.count == 0 ) ) {
								Wallet.Gain( shopItem );
								Wallet.Save();
							}
						}
						else {
							UnityEngine.Debug.Log("UncleBill.UpdateInventory Skipping Item : " + priceID );				
						}
					}
				}

				// Records that a restore ran, even when no items came back.
				PlayerPrefs.SetInt( "PriveLioPlatform.UncleBill.Restored" , 1 );		
				PlayerPrefs.Save();
				return;	                
			} );

		}

		BMSoundHelper.Play("common_click");
	}

	void OnEscape()
	{
		BMSoundHelper.Play("common_click");
		Scene.ClosePopup("ShopPopup","close");
	}

	void OnClickAdFree() {
		
		BMSoundHelper.Play("common_click");

		string id = "adsfree";
		
		ShopItem item = Context.UncleBill.GetShopItemByID( id );
		Debugger.Assert( item != null, "shopItem not found : " + id );
		Scene.Lock ("Loading...");
		UncleBill.AskForBuy( item.GetPriceID(), item.consumable, delegate( bool success ) {
			Scene.Unlock ();
			if( success ) {
				Context.AdManager.Stop();
				Wallet.Gain(  "adsfree" , item.rewards[0].count );	
				Wallet.Save();
				
				if ( BannerAnchor.BannerActive ) {					
					BannerAnchor.BannerActive = false;
				}

			}

			// The scene is unlocked again only if it is still locked, since the callback already
			// unlocked it at its start.
			if ( Scene.IsLocked ) {
				Scene.Unlock();
			}

			return;
		});			
	}

	void OnClickHint240()
	{
		BMSoundHelper.Play("common_click");
		Buyhint(240);
	}


	void OnClickHint720()
	{
		BMSoundHelper.Play("common_click");
		Buyhint(720);

	}


	void OnClickHint1340()
	{
		BMSoundHelper.Play("common_click");
		Buyhint(1340);
	}

	void OnClickHint2940()
	{
		BMSoundHelper.Play("common_click");
		Buyhint(2940);

	}

	void OnClickHint6240()
	{
		BMSoundHelper.Play("common_click");
		Buyhint(6240);

	}

	void Buyhint(int count)
	{

		// Example: count 720 gives the item ID "720coins". The coins credited come from that
		// item's reward count, not from count.
		string id = string.Format ("{0}coins", count);
		ShopItem item = Context.UncleBill.GetShopItemByID( id );
		Scene.Lock ("Loading...");
		UncleBill.AskForBuy( item.GetPriceID(), item.consumable, delegate( bool success ) {
			if( success ) {
				Context.AdManager.Stop();
				Wallet.Gain(  "coin" , item.rewards[0].count );	
				Wallet.Save();
				UpdateCoin();
			}

			if ( Scene.IsLocked ) {
				Scene.Unlock();
			}

			return;
		});			
	}

	void UpdateCoin(){
		this.coinInfo.UpdateCoinWithAni();
	}

	void InitADBtn(){
	
		// Exactly one of the two is enabled: the ad button's collider when the player is not rich,
		// and the blocking renderer when they are.
		AdCollider.enabled = !UncleBill.IsRich;
		AdBlockrender.enabled = UncleBill.IsRich;
	}
}
