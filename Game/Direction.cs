/*
 * Turns a press-and-drag into one of four directions and looks up the board tile next to the
 * current one in that direction. Init stores the start point and time and clears the direction.
 * CheckDirection is fed later positions, sets a direction once, and keeps it until the next Init.
 */
using UnityEngine;

public static class Direction
{
	static FLIPDIRECTION direction;
	static float initClickTime;
	static Vector3 initPosition;
	static float intervalLength = 0.5f;
	
	public static void Init(Vector3 position)
	{
		direction = FLIPDIRECTION.NONE;
		initPosition = position;
		initClickTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// click direction
	/// </summary>
	public static void CheckDirection(Vector3 position)
	{
		if(direction == FLIPDIRECTION.NONE)
		{
			float powx = Mathf.Pow(initPosition.x - position.x, 2);
			float powy = Mathf.Pow(initPosition.y - position.y, 2);
			float distance = Mathf.Sqrt(powx + powy);
			
			float interval = Time.realtimeSinceStartup - initClickTime;
			
			// A drag counts only if it goes past 0.5 units within one second of Init. For example,
			// from (0,0) to (0.3,-0.6): powx is 0.09, powy is 0.36, the distance is about 0.67,
			// and y fell, so the result is DOWN.
			if(distance > intervalLength && interval <= 1)
			{
				// Equal squared offsets go to the horizontal axis.
				if(powx >= powy)
				{
					if(initPosition.x > position.x)
						direction = FLIPDIRECTION.LEFT;
					else direction = FLIPDIRECTION.RIGHT;
				}
				else
				{
					if(initPosition.y > position.y)
						direction = FLIPDIRECTION.DOWN;
					else direction = FLIPDIRECTION.UP;
				}
			}
		}		
	}
	
	
	/// <summary>
	/// tile next to the current tile in the detected direction, or null
	/// </summary>
	public static ITile GetTileForDir()
	{		
		ITile currentTile = GameManager.BM.CurrentTile;
		int x = currentTile.GetX;
		int y = currentTile.GetY;
		
		if(direction == FLIPDIRECTION.NONE)
			return null;
			
		// Tile y runs against screen y: UP, a drag toward larger screen y, lowers the tile's y by
		// one, and DOWN raises it.
		if(direction == FLIPDIRECTION.RIGHT)
			x = x + 1;
		else if(direction == FLIPDIRECTION.LEFT)
			x = x - 1;
		else if(direction == FLIPDIRECTION.UP)
			y = y - 1;
		else if(direction == FLIPDIRECTION.DOWN)
			y = y + 1;
		
		return GameManager.BM.GetTile(x, y);
	}
	
}
