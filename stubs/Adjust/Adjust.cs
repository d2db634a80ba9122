// Stand-in for the Adjust attribution SDK (com.adjust.sdk): tracked event tokens are kept in a list.
using System.Collections.Generic;

namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		public string eventToken;

		public AdjustEvent(string eventToken)
		{
			this.eventToken = eventToken;
		}
	}

	public class Adjust
	{
		// Tokens of every tracked event, in order (read and cleared by tests).
		public static readonly List<string> TrackedEventTokens = new List<string>();

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			if (adjustEvent != null)
			{
				TrackedEventTokens.Add(adjustEvent.eventToken);
			}
		}
	}
}
