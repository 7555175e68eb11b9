using System.Collections.ObjectModel;

namespace zalnomex.CallIt.Frontend.Backup
{
	/// <summary>
	/// Observable list of a backup contact's phone numbers.
	/// </summary>
	public class PhoneNumberList : ObservableCollection<PhoneNumber>
	{
	}
}
