/*
 * Shop item widget; its DoDataExchange does nothing.
 */
using UnityEngine;

public class ShopItemWidget : MonoBehaviour, IHandlerBase, IWidget
{
	public void DoDataExchange ()
	{
	}
}
