/*
 * Event arguments carrying one AdType, fixed when the arguments are constructed.
 */
using System;

namespace Kitty.Ads
{
	public class AdAvailabilityChangedEventArgs : EventArgs
	{
		public AdType Type { get; private set; }

		public AdAvailabilityChangedEventArgs(AdType type)
		{
			Type = type;
		}
	}
}
