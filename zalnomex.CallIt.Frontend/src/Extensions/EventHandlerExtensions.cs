/*
 * Invokes a plain or generic event delegate only when it is not null, so an event with no
 * subscribers can be raised without a separate check.
 */
using System;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class EventHandlerExtensions
    {
        public static void SendEvent(this EventHandler eventHandler, object source, EventArgs args)
        {
            // An event with no subscribers is null, and invoking it directly would throw.
            if (eventHandler != null)
            {
                eventHandler(source, args);
            }
        }

        public static void SendEvent<TArgs>(this EventHandler<TArgs> eventHandler, object source, TArgs args) where TArgs : EventArgs
        {
            if (eventHandler != null)
            {
                eventHandler(source, args);
            }
        }
    }
}
