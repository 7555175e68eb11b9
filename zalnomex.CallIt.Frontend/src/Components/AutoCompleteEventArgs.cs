using System;
using System.Collections.Generic;

namespace zalnomex.CallIt.Frontend.Components
{
	public class AutoCompleteEventArgs : EventArgs
	{
		public AutoCompleteEventArgs(string searchText)
		{
			SearchText = searchText;
		}

		public string SearchText { get; private set; }

		public IEnumerable<string> AutoCompleteItems { get; set; }
	}
}
