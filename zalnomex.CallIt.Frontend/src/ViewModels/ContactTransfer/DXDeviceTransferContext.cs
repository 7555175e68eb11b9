/*
 * Keeps one shared, lazily loaded list of the phone's contacts and tracks each contact's edit
 * state so pending edits can be written back in a single OBEX session. Reset must run before
 * Current is non-null, and GetContacts must run before AddContact or SaveChanges, since both use
 * the list directly. SaveChanges walks the states, sends each pending change and then marks it
 * Unchanged. Per-contact PropertyChanged is forwarded as ContactChanged, and list-level changes
 * raise ContactsChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Device.DX;
using zalnomex.CallIt.Device.DX.VCards;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Activities;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using System.Linq;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
	public class DXDeviceTransferContext
	{
		/// <summary>
		/// Null until Reset runs; each Reset swaps in a fresh instance with no loaded list.
		/// </summary>
		public static DXDeviceTransferContext Current => _instance;

		static DXDeviceTransferContext _instance;
		ThreadSafeList<VCard> _contacts;

		/// <summary>
		/// False while nothing is loaded; any state other than Unchanged, including Obsolete,
		/// counts as a change.
		/// </summary>
		public bool HasChanges =>
			_contacts?.Any(d => d.ItemState != ItemState.Unchanged) ?? false;

		DXDeviceTransferContext()
		{}

		public static void Reset()
		{
			_instance = new DXDeviceTransferContext();
		}

		public event EventHandler ContactsChanged;

		public event EventHandler ContactChanged;

		public void AddContact(VCard contact)
		{
			_contacts.Add(contact);
			contact.ItemState = ItemState.Added;
			// The subscription forwards later edits of this contact as ContactChanged.
			contact.PropertyChanged += OnContactChanged;
			OnContactsChanged();
		}

		public IEnumerable<VCard> GetContacts()
		{
			LoadContacts();
			return _contacts;
		}

		public void SaveChanges()
		{
			try {
				PhoneManager pm = DependencyResolver.Resolve<PhoneManager>();
				using (DXObexSessionScope scope = pm.CreateDXObexSessionScope())
				{
					// Iterates a snapshot because Removed contacts are taken out of _contacts
					// inside the loop.
					foreach (var contact in _contacts.ToList())
					{
						switch (contact.ItemState)
						{
							case ItemState.Added:
								scope.AddVCard(contact);
								// Marking it Unchanged keeps a later SaveChanges from sending it
								// again.
								contact.ItemState = ItemState.Unchanged;
								break;
							case ItemState.Modified:
								scope.UpdateVCard(contact);
								contact.ItemState = ItemState.Unchanged;
								break;
							case ItemState.Removed:
								scope.DeleteVCard(contact);
								// Unhooked before removal so the dropped contact stops raising
								// ContactChanged.
								contact.PropertyChanged -= OnContactChanged;
								bool removed = _contacts.Remove(contact);
								break;
							case ItemState.Unchanged:
							case ItemState.Obsolete:
								break;
							default:
								throw new ArgumentOutOfRangeException();
						}
					}
				}
				// Reached only when every write succeeded; on failure, contacts already written
				// stay Unchanged and the rest keep their pending state.
				OnContactsChanged();
			}
			catch (Exception ex) {
				zalnomex.CallIt.Frontend.Tools.PhoneManager.HandleException(ex);
			}
		}

		void OnContactChanged(object sender, PropertyChangedEventArgs e) =>
			OnContactChanged();

		void LoadContacts()
		{
			// Loads once per instance; only Reset brings a reload.
			if (_contacts != null) {
				return;
			}

			const string bulkJob = "Loading contacts from phone";
			LocString text = new LocString();
			text.Key = "LoadingContactsFromPhone";
			text.DefaultText = "Loading contacts from phone";
			text.Text = "Loading contacts from phone";
			var activity = new Activity(bulkJob, text.ToString());
			try {
				var pm = DependencyResolver.Resolve<PhoneManager>();
				using (var scope = pm.CreateDXObexSessionScope()) {
					_contacts = new ThreadSafeList<VCard>(scope.GetVCards());
				}
				// Every loaded contact starts Unchanged, so HasChanges is false right after
				// loading.
				foreach (var contact in _contacts) {
					contact.ItemState = ItemState.Unchanged;
					contact.PropertyChanged += OnContactChanged;
				}
			}
			catch (Exception ex) {
				// If reading fails, _contacts stays null, GetContacts returns null and the next
				// call tries again.
				zalnomex.CallIt.Frontend.Tools.PhoneManager.HandleException(ex);
			}

			// Placed after the try/catch so the activity ends on success and on a handled failure
			// alike.
			activity.Dispose();
		}

		void OnContactsChanged()
		{
			EventHandler eh = ContactsChanged;
			if (eh != null) {
				eh(this, EventArgs.Empty);
			}
		}

		void OnContactChanged()
		{
			EventHandler eh = ContactChanged;
			if (eh != null) {
				eh(this, EventArgs.Empty);
			}
		}
	}
}
