/*
 * Shared game vocabulary: sprite names, preference keys and the ball speed, enums for tile types,
 * directions, rails, warps, jumps, modes and locales, generic Callback delegates, and the
 * interfaces that scenes, popups, overlays and scroll pages implement. The interfaces derived from
 * IHandlerBase pair an enter call, which takes an object parameter, with a leave call. GameManager
 * holds one static BoardManager reference that is visible to all code.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Three tile image constants hold the same sprite name, so those tiles look alike.
/// </summary>
public static class define
{
	public const string NONFLIP_IMAGE_NAME = "block_wood_1";
	public const string FLIP_IMAGE_NAME = "block_wood_1";
	public const string BLOCK_IMAGE_NAME = "block_gray";
	public const string BLOCK_LOCK_IMAGE_NAME = "block_gray";
	public const string EMPTY_IMAGE_NAME = "block_wood_1";

	public const string BALL_NORMAL = "ball_normal";
	public const string BALL_WOODEN = "ball_wooden";
	public const string BALL_IRON = "ball_iron";
	public const string BALL_BRONZE = "ball_bronze";
	public const string BALL_SILVER = "ball_silver";
	public const string BALL_GOLDEN = "ball_golden";

	public const string BALL_NORMAL_SHADOW = "ball_normal_shadow";
	public const string BALL_WOODEN_SHADOW = "ball_wooden_shadow";
	public const string BALL_IRON_SHADOW = "ball_iron_shadow";
	public const string BALL_BRONZE_SHADOW = "ball_bronze_shadow";

	public const string NOTIFICATION_KEY = "NOTIFICATION_KEY";
	public const string TUTORIAL_KEY = "TUTORIAL_KEY";
	public const string NEEDHELP_KEY = "NEEDHELP_KEY";

	/// <summary>
	/// Time unit for the widget pulse tweens: LevelWidget and PackageWidget run each half of a
	/// pulse for BALL_SPEED * 2 = 0.5 seconds.
	/// </summary>
	public const float BALL_SPEED = 0.25f;
}

//Directions of Tiles
public enum DIRECTION : int
{
	NONE = 0,

	UP = 1,
	DOWN,
	LEFT,
	RIGHT,
	/// <summary>
	/// RANDOM = 5 appears only here; FLIPDIRECTION uses the same values for NONE through RIGHT (0
	/// to 4).
	/// </summary>
	RANDOM,
}

public enum FLIPDIRECTION : int
{
	NONE = 0,
	
	UP = 1,
	DOWN,
	LEFT,
	RIGHT,
}

//Editor : Move object and count Tiles, Game : Listen touch events of Tiles
public enum MODE : int
{
	EDITOR = 0,
	PLAY
}

//Types of Tiles
public enum TILETYPE : int
{
    /// <summary>
    /// Piece data stores these types as ints, and LevelWidget compares them against (int)TILETYPE
    /// values.
    /// </summary>
    NORMAL = 0,
	ICE,
	WARP,
	JUMP,

	START,
	END,

	EMPTY,

	PATH,
	CORNER,	
	CORNER_LEFT_UP,
    CORNER_LEFT_DOWN,
	CORNER_RIGHT_UP,
	CORNER_RIGHT_DOWN,

	/// <summary>
	/// TOTALCOUNT equals 13, the number of types listed before it.
	/// </summary>
	TOTALCOUNT
}

public enum WARPTYPE : int
{
	NONE = 0,
	BLUE,
	ORANGE,
}

public enum RAILTYPE : int
{
    NONE = 0,

    /// <summary>
    /// The trailing comments give each value in hex, so FLIP, the last value, is 0x16, which is 22.
    /// </summary>
    VERTICAL,   // 01
    HORIZONTAL, // 02

    RIGHT_DOWN, // 03
    RIGHT_UP,   // 04
    UP_LEFT,    // 05
    UP_RIGHT,   // 06
    DOWN_LEFT,  // 07
    DOWN_RIGHT, // 08
    LEFT_UP,    // 09
    LEFT_DOWN,  // 0A

    UTURN,      // 0B

	LEFT_BOTTOM,	// 0C
	LEFT_UPPER,		// 0D
	RIGHT_BOTTOM,	// 0E
	RIGHT_UPPER,	// 0F

    RIGHT_BOTTOM_LEFT_UPPER,// 10
	LEFT_BOTTOM_RIGHT_UPPER,// 11
	LEFT_UPPER_LEFT_BOTTOM,	// 12
	RIGHT_UPPER_RIGHT_BOTTOM,// 13

	LEFT_BOTTOM_RIGHT_BOTTOM,// 14
	LEFT_UPPER_RIGHT_UPPER, // 15

	FLIP,						// 16
}

public enum JUMPTYPE : int
{
	NONE = 0,
	
	RIGHT,
	LEFT,
	UP,
	DOWN,
}

/// <summary>
/// Generic callbacks with zero to three arguments.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);       

public interface IHandlerBase
{
	void DoDataExchange ();
}

public interface IWidget
{

}

public interface IPopupWnd : IHandlerBase
{
	void OnEnterPopup(object param);
    void OnLeavePopup(); 
}

public interface IUIOverlay : IHandlerBase
{
	void OnEnterUIOveray(object param);
    void OnLeaveUIOveray(); 
}

public interface IGameScene : IHandlerBase
{
	void OnEnterScene(object param);
	void OnLeaveScene();
}

public interface IAnimationHandler
{
	IEnumerator CoShowAnimation();
	IEnumerator CoHideAnimation();
}

public interface IScrollPage
{
	// It call when the scrollPage moving is finished
	void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);

	// It call when the gameObject`s position is calculated 
	void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}

// Infinity list have several page and page contain several level
public interface IScrollLevel : IScrollPage
{
	// It call when the infinity Level is appended to the page
	void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable);
}

//BallSprite
public enum BALLTYPE
{
	NORMAL = 0,
	WOODEN,
	IRON,
	BRONZE,
	SILVER,
	GOLDEN,
}
//simple GameManager
public static class GameManager
{
	/// <summary>
	/// A single static board reference shared by all callers; it stays null until something assigns
	/// it.
	/// </summary>
	public static BoardManager BM; 
}

public enum LEVELABTYPE
{
	NONE = 0,
	ATYPE,
	BTYPE
}

public enum GAMEMODE : int
{
	EDITOR = 0,
	GAME = 1,
}

public enum GAMETYPE : int
{
	NONE = 0,
	ATYPE = 1,
	BTYPE,
}

public enum PAGE_ICON_ALIGN
{
	DISABLE = 0,
	
	TOP,
	BOTTOM,
}

public enum STRETCH_SIDE : int
{
	VIRTICAL = 0,
	HORIZONTAL,
	BOTH,
}

public enum CLEAR : int
{
	NEXT = 0,
	LEVEL,
	PACK,
	NEXTPACK,
	THEME,
}

public enum LocaleType : int
{
	EN = 0,
	SE,
	DK,
	NO,
	DE,
	MAX_LOCALE,
}

public enum MessengerMode : int
{
	DONT_REQUIRE_LISTENER = 0,
	REQUIRE_LISTENER,
}
