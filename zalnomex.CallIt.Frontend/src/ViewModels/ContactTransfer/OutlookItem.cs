/*
 * Builds the Outlook root of the contact transfer tree, whose children come from the folder list
 * of the current Outlook transfer context.
 */
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Frontend.Outlook;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer {
	/// <summary>
	/// Root tree node for Outlook, with one OutlookFolderItem child per top-level Outlook folder.
	/// </summary>
	public class OutlookItem : TransferItem {
		public OutlookItem() {
			var locString = new LocString();
			locString.German = "Outlook";
			locString.English = "Outlook";
			locString.DefaultText = "Outlook";
			Title = locString;
		}

		public override bool CanLoadChildren {
			get { return true; }
		}

		protected override IEnumerable<TransferItem> LoadChildrenCore() {
			// Folders are mapped lazily, so each folder's node is created only while the caller
			// enumerates the children. Cast widens the nodes to TransferItem.
			var outlookFolders = OutlookTransferContext.Current.GetFolders();
			return outlookFolders.Select(CreateOutlookFolderItem).Cast<TransferItem>();
		}

		private static OutlookFolderItem CreateOutlookFolderItem(OutlookFolder outlookFolder) {
			return new OutlookFolderItem(outlookFolder);
		}
	}
}
