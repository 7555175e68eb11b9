// Temporary copy (pending): zalnomex.CallIt.Shared.Database.CallLog belongs to 003; remove once 003 is referenced.
using System;

namespace zalnomex.CallIt.Shared.Database {
    public class CallLog {
        public Guid Id { get; set; }
        public DateTime Date { get; set; }
        public string FromNumber { get; set; }
        public string ToNumber { get; set; }
        public string DeviceName { get; set; }
        public bool IsAnswered { get; set; }
    }
}
