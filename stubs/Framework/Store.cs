// Stands in for the maker's framework: its billing, PriveLio.Store.UncleBill and the shop catalogue
// UncleBillContext (PriveLio.Context.UncleBill). No store is reached: every purchase comes back unpaid.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The shop's catalogue: the coin packs ShopPopupHandler sells (id "Ncoins" gives N coins) and "adsfree".</summary>
public class UncleBillContext
{
	readonly List<ShopItem> items = new List<ShopItem>();

	public UncleBillContext()
	{
		foreach (int coins in new[] { 240, 720, 1340, 2940, 6240 }) Add(coins + "coins", true, "coin", coins);
		Add("adsfree", false, "adsfree", 1);
	}

	void Add(string id, bool consumable, string itemId, int count)
	{
		items.Add(new ShopItem
		{
			id = id, priceID = "store." + id, consumable = consumable,
			rewards = new[] { new ShopItem.Package { itemId = itemId, count = count } },
		});
	}

	public ShopItem GetShopItemByID(string id) { return items.FirstOrDefault(i => i.id == id); }
	public ShopItem GetShopItemByPriceID(string priceID) { return items.FirstOrDefault(i => i.priceID == priceID); }
}

namespace PriveLio.Store
{
	public static class UncleBill
	{
		/// <summary>Only a test sets this: purchases asked for afterwards come back paid.</summary>
		public static bool Paid;

		static UncleBill() { Engine.OnReset += () => Paid = false; }

		/// <summary>True once the wallet holds the ad removal.</summary>
		public static bool IsRich { get { return Wallet.GetItemCount("adsfree") > 0; } }

		public static void AskForBuy(string priceID, bool consumable, System.Action<bool> onResult)
		{
			Engine.Print("purchase asked: " + priceID + (Paid ? " (paid)" : " (not paid)"));
			if (onResult != null) onResult(Paid);
		}

		/// <summary>No purchase is on record with a store that is not there.</summary>
		public static void RestoreAllPurchases(System.Action<string[]> onResult)
		{
			Engine.Print("purchases restore asked: none");
			if (onResult != null) onResult(new string[0]);
		}

		/// <summary>The arguments' meaning is not visible in the game.</summary>
		public static void OpenStore(string arg1 = null, bool arg2 = false) { Engine.Print("store opened"); }
	}
}
