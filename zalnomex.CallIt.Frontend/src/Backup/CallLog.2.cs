/*
 * Mirrors the shared database call-log record as a standalone backup type and converts between the
 * two by copying each of its nine properties one by one. A round trip through FromCallLog and
 * ToCallLog keeps the Id and every other value, while each method returns a new object instead of
 * the one it was given.
 */
namespace zalnomex.CallIt.Frontend.Backup
{
    using zalnomex.CallIt.Shared.Database;
    using System;

    public class CallLog
    {
        public DateTime Date { get; set; }

        public string DeviceName { get; set; }

        public byte Direction { get; set; }

        public long Duration { get; set; }

        public string FromNumber { get; set; }

        public Guid Id { get; set; }

        public bool IsAnswered { get; set; }

        public string Notes { get; set; }

        public string ToNumber { get; set; }

        /// <summary>
        /// Builds a new backup record from a database record; a null argument throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public static CallLog FromCallLog(zalnomex.CallIt.Shared.Database.CallLog callLog)
        {
            var result = new CallLog();
            result.Date = callLog.Date;
            result.DeviceName = callLog.DeviceName;
            result.Direction = callLog.Direction;
            result.Duration = callLog.Duration;
            result.FromNumber = callLog.FromNumber;
            result.Id = callLog.Id;
            result.IsAnswered = callLog.IsAnswered;
            result.Notes = callLog.Notes;
            result.ToNumber = callLog.ToNumber;

            return result;
        }

        /// <summary>
        /// Inverse of FromCallLog, copying the same nine properties back into a fresh database
        /// record.
        /// </summary>
        public static zalnomex.CallIt.Shared.Database.CallLog ToCallLog(CallLog callLog)
        {
            var result = new zalnomex.CallIt.Shared.Database.CallLog();
            result.Date = callLog.Date;
            result.DeviceName = callLog.DeviceName;
            result.Direction = callLog.Direction;
            result.Duration = callLog.Duration;
            result.FromNumber = callLog.FromNumber;
            result.Id = callLog.Id;
            result.IsAnswered = callLog.IsAnswered;
            result.Notes = callLog.Notes;
            result.ToNumber = callLog.ToNumber;

            return result; 
        }
    }
}
