/*
 * Observable collection of backup contacts, created empty or filled from any sequence at
 * construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace zalnomex.CallIt.Frontend.Backup
{
	public class ContactList : ObservableCollection<Contact>
	{
		#region Constructors

		public ContactList()
		{
		}

		public ContactList(IEnumerable<Contact> collection)
			: base(collection)
		{
		}

		#endregion
	}
}
