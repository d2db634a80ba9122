/*
 * Declares one query reporting whether the clock is valid.
 */
using System;

namespace gs.servertime
{
	public interface ServerTime {
		Boolean IsClockValid();
	}
}
