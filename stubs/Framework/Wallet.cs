// Stands in for the maker's framework: PriveLio.Wallet (item counts kept in PlayerPrefs under WALLET_<id>)
// and the item types it hands out, InventoryItem and ShopItem.
using System;
using UnityEngine;

public class InventoryItem
{
	public string id;
	public int count;
}

public class ShopItem
{
	public class Package
	{
		public string itemId;
		public int count;
	}

	public bool consumable;
	public Package[] rewards;
	internal string id, priceID;

	public string GetPriceID() { return priceID; }
}

namespace PriveLio
{
	public static class Wallet
	{
		public static Action<InventoryItem, int> itemChangedCallback;

		static Wallet() { Engine.OnReset += () => itemChangedCallback = null; }

		static string Key(string itemId) { return "WALLET_" + itemId; }

		public static bool IsValid() { return true; }

		public static int GetItemCount(string itemId) { return PlayerPrefs.GetInt(Key(itemId), 0); }

		public static InventoryItem Get(string itemId) { return new InventoryItem { id = itemId, count = GetItemCount(itemId) }; }

		public static void Gain(string itemId, int count) { Change(itemId, count, null); }

		public static void Gain(ShopItem item)
		{
			foreach (ShopItem.Package p in item.rewards) Gain(p.itemId, p.count);
		}

		/// <summary>Spends; the count does not go below zero (the game checks before it spends).</summary>
		public static void Use(string itemId, int count, string reason) { Change(itemId, -Math.Min(count, GetItemCount(itemId)), reason); }

		public static void Save() { PlayerPrefs.Save(); }

		static void Change(string itemId, int delta, string reason)
		{
			int now = GetItemCount(itemId) + delta;
			PlayerPrefs.SetInt(Key(itemId), now);
			Engine.Print(string.Format("wallet: {0} {1:+0;-0;+0} = {2}{3}", itemId, delta, now, reason == null ? "" : " (" + reason + ")"));
			if (itemChangedCallback != null) itemChangedCallback(Get(itemId), now);
		}
	}
}
