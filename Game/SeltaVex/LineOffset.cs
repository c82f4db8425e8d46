/*
 * Placement of a line relative to its path: centered, inside or outside.
 */
namespace SeltaVex
{
	public enum LineOffset
	{
		Centered = 0,
		Inner = 1,
		Outer = 2,
	}
}
