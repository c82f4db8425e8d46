// Stand-in for the 2D Toolkit (tk2d): UI items and their clicks, the UI raycast, toggle buttons, scrollable
// areas and scroll pages. The host clicks items (tk2dUIItem.Click); screen points are world points.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public Action OnDown, OnUp, OnClick;
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName;

	/// <summary>Host: a click (down, up, click), then the click method sent to the target. A toggle button on
	/// the same object flips first.</summary>
	public void Click()
	{
		foreach (var toggle in gameObject.components.OfType<tk2dUIToggleButton>().ToArray()) toggle.IsOn = !toggle.IsOn;
		if (OnDown != null) OnDown();
		if (OnUp != null) OnUp();
		if (OnClick != null) OnClick();
		if (sendMessageTarget && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
	}
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
	public tk2dUIItem uiItem;

	/// <summary>Sends the method to the item's target, as its click does.</summary>
	protected void DoSendMessage(string methodName, object parameter)
	{
		if (uiItem && uiItem.sendMessageTarget && !string.IsNullOrEmpty(methodName))
			uiItem.sendMessageTarget.SendMessage(methodName, parameter);
	}
}

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager instance;

	static tk2dUIManager() { Engine.OnReset += () => instance = null; }

	public static tk2dUIManager Instance
	{
		get
		{
			if (!instance) instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return instance;
		}
	}

	/// <summary>The front (lowest z) enabled UI item of an active object whose enabled collider holds the point.</summary>
	public tk2dUIItem RaycastForUIItem(Vector3 screenPos)
	{
		tk2dUIItem best = null;
		foreach (var go in Engine.objects.ToArray())
		{
			if (!go.activeInHierarchy) continue;
			var item = go.components.OfType<tk2dUIItem>().FirstOrDefault(i => i.enabled);
			if (item == null || !go.components.OfType<Collider>().Any(c => c.enabled && c.bounds.Contains(screenPos))) continue;
			if (best == null || go.transform.position.z < best.transform.position.z) best = item;
		}
		return best;
	}
}

public class tk2dUIToggleButton : MonoBehaviour
{
	public bool IsOn { get; set; }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength { get; set; }
	public float VisibleAreaLength { get; set; }
}

/// <summary>Pages that move one at a time, clamped at the ends. The page count comes from the view list
/// ("pages:HANDLER", HANDLER being the type that takes the page calls), else from this object's child
/// pages, else 1. The handler is the game's IScrollPage on the nearest of this object and its ancestors;
/// a move calls its OnUpdatePage, then its OnChangedPage.</summary>
public class tk2dUIScrollPage : MonoBehaviour
{
	public int PageIndex { get; private set; }

	public void GoToNextPage() { GoTo(PageIndex + 1); }
	public void GoToPrevPage() { GoTo(PageIndex - 1); }

	Component[] Handlers()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			var found = t.gameObject.components.Where(c => c.GetType().GetInterface("IScrollPage") != null).ToArray();
			if (found.Length > 0) return found;
		}
		return new Component[0];
	}

	int PageCount(Component[] handlers)
	{
		int count;
		string spec = Placeholders.Spec("pages:" + (handlers.Length > 0 ? handlers[0].GetType().Name : name));
		if (spec != null && int.TryParse(spec, out count)) return Math.Max(count, 1);
		return Math.Max(transform.childCount, 1);
	}

	void GoTo(int index)
	{
		var handlers = Handlers();
		int count = PageCount(handlers);
		index = Math.Max(0, Math.Min(index, count - 1));
		if (index == PageIndex) return;
		PageIndex = index;
		Engine.Print("page " + (index + 1) + " of " + count + (handlers.Length > 0 ? " in " + handlers[0].name : ""));
		GameObject page = index < transform.childCount ? transform.GetChild(index).gameObject : gameObject;
		foreach (var h in handlers) Call(h, "OnUpdatePage", page);
		foreach (var h in handlers) Call(h, "OnChangedPage", page);
	}

	void Call(Component handler, string method, GameObject page)
	{
		try
		{
			handler.GetType().GetInterface("IScrollPage").GetMethod(method).Invoke(handler, new object[] { this, page, PageIndex });
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}
}
