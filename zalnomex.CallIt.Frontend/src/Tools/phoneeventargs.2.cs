/*
 * Wraps a PhoneEvent as .NET event arguments, kept in one field that the Event property reads and
 * replaces.
 */
using System;
using zalnomex.CallIt.Device.Manager;

namespace zalnomex.CallIt.Frontend.Tools
{
	public class PhoneEventArgs : EventArgs
	{
		#region Private members

		private PhoneEvent @event;

		#endregion  //  Private members

		#region Construction

		public PhoneEventArgs(PhoneEvent @event)
		{
			this.@event = @event;
		}

		#endregion  //  Construction

		#region Public members

		public PhoneEvent Event
		{
			get { return @event; }
			// Handlers can swap the carried event after construction.
			set { @event = value; }
		}

		#endregion  //  Public members
	}
}
