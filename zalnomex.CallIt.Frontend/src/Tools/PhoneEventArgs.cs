/*
 * Event arguments that carry a single PhoneEvent to handlers.
 */
using System;
using zalnomex.CallIt.Device.Manager;

namespace zalnomex.CallIt.Frontend.Tools
{
    public class PhoneEventArgs : EventArgs
    {
        public PhoneEventArgs(PhoneEvent @event)
        {
            Event = @event;
        }

        public PhoneEvent Event { get; set; }
    }
}
