/*
 * Observable list of PhoneBook objects; the second constructor copies the given sequence's items
 * into the new collection.
 */
namespace zalnomex.CallIt.Frontend.Backup
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class PhoneBookList : ObservableCollection<PhoneBook>
    {
        public PhoneBookList()
        {
        }

        public PhoneBookList(IEnumerable<PhoneBook> collection) : base(collection)
        {
        }
    }
}
