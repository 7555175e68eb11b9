/*
 * Mirrors the shared database call log as a plain backup record and converts it in both
 * directions, copying the same nine properties one by one. The only change of type is Direction,
 * which is kept here as a byte and cast back to CallDirection on the way into the database.
 */
using System;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Backup
{
    /// <summary>
    /// Single call log.
    /// </summary>
    public class CallLog
    {
        public DateTime Date { get; set; }

		public string DeviceName { get; set; }

		/// <summary>
		/// Holds the numeric value of the CallDirection enum, narrowed to a byte by FromCallLog.
		/// </summary>
		public byte Direction { get; set; }

		public long Duration { get; set; }

		public string FromNumber { get; set; }

		public Guid Id { get; set; }

		public bool IsAnswered { get; set; }

		public string Notes { get; set; }

		public string ToNumber { get; set; }

		/// <summary>
		/// Builds a backup record from a database record. A null argument throws
		/// NullReferenceException when its first property is read.
		/// </summary>
		public static CallLog FromCallLog(zalnomex.CallIt.Shared.Database.CallLog callLog)
		{
			CallLog retVal = new CallLog()
			{
				Id = callLog.Id,
				Direction = (byte)callLog.Direction,
				IsAnswered = callLog.IsAnswered,
				Date = callLog.Date,
				FromNumber = callLog.FromNumber,
				ToNumber = callLog.ToNumber,
				DeviceName = callLog.DeviceName,
				Duration = callLog.Duration,
				Notes = callLog.Notes
			};
			return retVal;
		}

        /// <summary>
        /// Converts "purified" <see cref="CallLog"/> (domain description) to the storable database <see cref="zalnomex.CallIt.Shared.Database.CallLog"/>.
        /// </summary>
		public static zalnomex.CallIt.Shared.Database.CallLog ToCallLog(CallLog callLog)
		{
			zalnomex.CallIt.Shared.Database.CallLog cl = new zalnomex.CallIt.Shared.Database.CallLog();
			cl.Id = callLog.Id;
			// The cast accepts any byte, even one that matches no defined CallDirection member.
			cl.Direction = (CallDirection)callLog.Direction;
			cl.IsAnswered = callLog.IsAnswered;
			cl.Date = callLog.Date;
			cl.FromNumber = callLog.FromNumber;
			cl.ToNumber = callLog.ToNumber;
			cl.DeviceName = callLog.DeviceName;
			cl.Duration = callLog.Duration;
			cl.Notes = callLog.Notes;
			return cl;
		}
    }
}
