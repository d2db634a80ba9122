/*
 * Declares one OnEvent event carrying GSServerEvent arguments.
 */
using System;

namespace gs.events {
	public interface ServerEvents {
		event EventHandler<GSServerEvent> OnEvent;
	}
}
