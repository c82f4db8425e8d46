// Stands in for an SDK: SeltaVex.Share, which opens the device's mail to send feedback.
using UnityEngine;

namespace SeltaVex
{
	public static class Share
	{
		public static void SendFeedback() { Engine.Print("feedback sent"); }
	}
}
