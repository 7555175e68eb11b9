/*
 * Observable list of frontend phone book entries that raises change notifications when entries are
 * added, removed or replaced.
 */
namespace zalnomex.CallIt.Frontend.Backup
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class PhoneBookEntryList : ObservableCollection<PhoneBookEntry>
    {
        public PhoneBookEntryList()
        {
        }

        public PhoneBookEntryList(IEnumerable<PhoneBookEntry> collection) : base(collection)
        {
        }
    }
}
