/*
 * Observable collection of backup phone books, created empty or seeded from an existing sequence
 * of them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace zalnomex.CallIt.Frontend.Backup
{
	public class PhoneBookList : ObservableCollection<PhoneBook>
	{
		#region Constructors

		public PhoneBookList()
		{
		}

		public PhoneBookList(IEnumerable<PhoneBook> collection) 
			: base(collection)
		{
		}

		#endregion
	}
}
