/*
 * Observable collection of backup phone book entries, which a PhoneBook fills one by one when
 * converting from the database.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace zalnomex.CallIt.Frontend.Backup
{
	public class PhoneBookEntryList : ObservableCollection<PhoneBookEntry>
	{
		#region Constructors

		public PhoneBookEntryList()
		{
		}

		public PhoneBookEntryList(IEnumerable<PhoneBookEntry> collection)
			: base(collection)
		{
		}

		#endregion
	}
}
