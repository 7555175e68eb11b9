using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Base
{
    /// <summary>
    /// A caption followed by the lines of a message, each translated when read.
    /// </summary>
    public class LocStringList : List<LocString>
    {
        public string AsMessage()
        {
            return string.Join(Environment.NewLine, this.Skip(1).Select(s => s.ToString()));
        }

        public override string ToString()
        {
            return Count > 0 ? this[0].ToString() : string.Empty;
        }
    }
}
