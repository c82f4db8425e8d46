/*
 * Flip and rotation flags set in an int's top byte.
 */
using System;

[Flags]
public enum tk2dTileFlags : int
{
	None = 0,
	FlipX = 0x01000000,
	FlipY = 0x02000000,
	Rot90 = 0x04000000,
}
