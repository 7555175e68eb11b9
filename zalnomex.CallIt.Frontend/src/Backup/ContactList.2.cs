/*
 * Observable list of backup contacts; the second constructor fills it with the given sequence's
 * items in order.
 */
namespace zalnomex.CallIt.Frontend.Backup
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class ContactList : ObservableCollection<Contact>
    {
        public ContactList()
        {
        }

        public ContactList(IEnumerable<Contact> collection) : base(collection)
        {
        }
    }
}
