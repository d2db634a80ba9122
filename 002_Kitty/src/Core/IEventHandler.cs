/*
 * Declares a handler taking an event type string and untyped event data.
 */
namespace Core
{
	public interface IEventHandler
	{
		void HandleEvent(string eventType, object eventData);
	}
}
