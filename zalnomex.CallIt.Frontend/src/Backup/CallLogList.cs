/*
 * Observable list of backup call logs; the second constructor copies the given sequence's items in
 * order.
 */
namespace zalnomex.CallIt.Frontend.Backup
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class CallLogList : ObservableCollection<CallLog>
    {
        public CallLogList()
        {
        }

        public CallLogList(IEnumerable<CallLog> collection) : base(collection)
        {
        }
    }
}
