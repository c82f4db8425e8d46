// Stands in for the maker's framework: InputManager, which raises mouse (touch) down, drag and up.
using System;
using UnityEngine;

public static class InputManager
{
	public static Action<Vector3> onMouseDown, onMouseDrag, onMouseUp;

	static InputManager() { Engine.OnReset += () => { onMouseDown = null; onMouseDrag = null; onMouseUp = null; }; }

	/// <summary>Host: a touch goes down at a world point.</summary>
	public static void Down(Vector3 p)
	{
		Input.mousePosition = p;
		if (onMouseDown != null) onMouseDown(p);
	}

	/// <summary>Host: a touch moves to a world point.</summary>
	public static void Drag(Vector3 p)
	{
		Input.mousePosition = p;
		if (onMouseDrag != null) onMouseDrag(p);
	}

	/// <summary>Host: a touch lifts at a world point.</summary>
	public static void Up(Vector3 p)
	{
		Input.mousePosition = p;
		Input.MouseUp();
		if (onMouseUp != null) onMouseUp(p);
	}
}
