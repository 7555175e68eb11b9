using System;

namespace zalnomex.CallIt.Frontend.Extensions
{
	/// <summary>
	/// Extension methods that raise an event only when it has subscribers.
	/// </summary>
	public static class EventHandlerExtensions
	{
		public static void SendEvent(this EventHandler eventHandler, object source, EventArgs args)
		{
			// A null delegate means no subscribers; invoking it would throw, so the call is
			// skipped.
			if (eventHandler != null)
				eventHandler(source, args);
		}
		
		public static void SendEvent<TArgs>(this EventHandler<TArgs> eventHandler, object source, TArgs args)
			where TArgs : EventArgs
		{
			if (eventHandler != null)
				eventHandler(source, args);
		}
	}
}
