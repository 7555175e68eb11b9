/*
 * A list of backup speed-call entries that raises change notifications when items are added,
 * removed or moved.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace zalnomex.CallIt.Frontend.Backup
{
    public class SpeedCallPhoneNumberList : ObservableCollection<SpeedCallPhoneNumber>
    {
        public SpeedCallPhoneNumberList()
            : base()
        {
        }

        /// <summary>
        /// Copies the given sequence's items in enumeration order.
        /// </summary>
        public SpeedCallPhoneNumberList(IEnumerable<SpeedCallPhoneNumber> collection)
            : base(collection)
        {
        }
    }
}
