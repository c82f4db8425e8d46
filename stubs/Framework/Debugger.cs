// Stands in for the maker's framework: PriveLio.Diagnostics.Debugger, its assertions.
using System;

namespace PriveLio.Diagnostics
{
	public static class Debugger
	{
		public static void Assert(bool condition) { Assert(condition, "Assertion failed"); }

		/// <summary>Throws with the message when the condition is false.</summary>
		public static void Assert(bool condition, string message)
		{
			if (!condition) throw new Exception(message ?? "Assertion failed");
		}
	}
}
