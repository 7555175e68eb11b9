/*
 * Represents one contact category as a node in the transfer tree. Its children are contact items
 * read from the shared transfer database context for that category, and items dropped on it are
 * written into the database under the same category. The constructor subscribes to two database
 * change events. Once the children have been loaded, either event re-syncs the child list on the
 * UI dispatcher. Dispose removes both subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Frontend.Components.Mvvm;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
	public class CallItCategoryItem : TransferItem
	{
		readonly string _category;

		public CallItCategoryItem (string category)
		{
			_category = category;

			// A null or blank category gets a localized "No category" title, but the field keeps
			// the raw value, so database queries still use it.
			if (string.IsNullOrWhiteSpace (_category)) {
				var locString = new LocString ();
				locString.SetLocalization (LangCode.En, "No category");
				locString.SetLocalization (LangCode.Fr, "Aucune catégorie");
				locString.SetLocalization (LangCode.De, "Keine Kategorie");

				Title = locString.ToString ();
			} else {
				Title = _category;
			}

			DatabaseTransferContext.Current.ContactsChanged += OnDatabaseChanged_LoadChildren;
			DatabaseTransferContext.Current.ContactCategoryChanged += HandleContactInCategoryChanged;
		}

		public override bool CanFilterChildren {
			get {
				return true;
			}
		}

		public override bool CanLoadChildren {
			get {
				return true;
			}
		}

		public string Category {
			get {
				return _category;
			}
		}

		#region implemented abstract members of TransferItem

		public override ITransferable Transferable {
			get {
				var transferable = new TransferableCollection ();

				// Contacts whose state is Removed are left out of what this node offers for
				// transfer.
				var contacts = DatabaseTransferContext.Current.GetContacts (_category).Where (d => d.ItemState != ItemState.Removed);

				foreach (var item in contacts) {
					transferable.Add (TransferTools.CreateTransferableContact (item));
				}

				return transferable;
			}
		}

		public override void AddChild (TransferItem child)
		{
			var transferable = child.Transferable;

			DoAddChild (transferable);
		}

		public override bool CanAddChild (TransferItem child)
		{
			// A child already under this node is refused, so dropping an item back onto its own
			// category is not allowed.
			if (Children.Contains (child)) {
				return false;
			}

			return CanAddChild (child.Transferable);
		}

		public override void Dispose ()
		{
			DatabaseTransferContext.Current.ContactsChanged -= OnDatabaseChanged_LoadChildren;
			DatabaseTransferContext.Current.ContactCategoryChanged -= HandleContactInCategoryChanged;
		}

		#endregion

		/// <summary>
		/// Recurses through collections so that each nested contact or phone book entry is added
		/// under this category; null and any other transferable type are ignored.
		/// </summary>
		void DoAddChild (ITransferable transferable)
		{
			if (transferable == null)
				return;

			if (transferable is TransferableCollection) {
				var collection = (TransferableCollection)transferable;
				collection.ForEach (item => DoAddChild (item));
			}
			if (transferable is TransferableContact) {
				DatabaseTransferContext.Current.AddContactFromTransferableContact (
					(TransferableContact)transferable,
					_category
				);
			}
			if (transferable is TransferablePhoneBookEntry) {
				DatabaseTransferContext.Current.AddContactFromTransferablePhoneBookEntry (
					(TransferablePhoneBookEntry)transferable,
					_category
				);
			}
		}

		bool CanAddChild (ITransferable transferable)
		{
			if (transferable != null) {
				if (transferable is TransferableCollection) {
					return true;
				}

				if (transferable is TransferableContact) {
					return true;
				}

				if (transferable is TransferablePhoneBookEntry) {
					return true;
				}
			}

			return false;
		}

		void HandleContactInCategoryChanged (object sender, System.EventArgs e)
		{
			// Until the children have been loaded there is no list to update, so change events are
			// ignored.
			if (!AreChildrenLoaded) {
				return;
			}

			LoadChildrenInBackground ();
		}

		void OnDatabaseChanged_LoadChildren (object sender, System.EventArgs e)
		{
			if (!AreChildrenLoaded) {
				return;
			}

			LoadChildrenInBackground ();
		}

		/// <summary>
		/// Runs on the UI dispatcher because it changes Children. Example: the database returns A
		/// and B while the children hold B and C; A is added, C is removed, and B stays in place.
		/// </summary>
		void LoadChildrenInBackground ()
		{
			UiDispatcher.Invoke (new System.Action (() => {
				var contactsList = DatabaseTransferContext.Current.GetContacts (_category).ToList ();

				// Add new children.
				foreach (var item in contactsList) {

					if (Children.OfType<CallItContactItem> ().Any (d => d.Contact == item))
						continue;

					Children.Add (new CallItContactItem (item));
				}

				// Remove non-existent children.
				var childrenList = Children.OfType<CallItContactItem> ().ToList ();

				foreach (var item in childrenList) {

					if (contactsList.Contains (item.Contact))
						continue;

					Children.Remove (item);
				}
			}));
		}

		protected override bool FilterChild (TransferItem item)
		{
			// A blank filter lets every child through; otherwise only contact items can pass.
			if (string.IsNullOrWhiteSpace (FilterText))
				return true;

			if (item is CallItContactItem) {
				var contact = ((CallItContactItem)item).Contact;

				// The contact passes if the filter text, compared case-sensitively, appears in its
				// title, display name, company, department or email.
				if (!item.Title.Contains (FilterText)) {
					if (!contact.DisplayName.Contains (FilterText)) {
						if (!contact.CompanyName.Contains (FilterText)) {
							if (!contact.Department.Contains (FilterText)) {
								if (!contact.Email.Contains (FilterText)) {
									return false;
								}
							}
						}
					}
				}

				return true;
			}

			return false;
		}

		protected override IEnumerable<TransferItem> LoadChildrenCore ()
		{
			var contacts = DatabaseTransferContext.Current.GetContacts (_category);

			// Wraps every contact of the category in a contact item, without checking item state.
			return contacts.Select (d => new CallItContactItem (d)).Cast<TransferItem> ();
		}
	}
}
