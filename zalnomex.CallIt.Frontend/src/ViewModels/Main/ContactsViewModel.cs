/*
 * Exposes the contact list as a Telerik virtual collection view built over a database query,
 * filtered by search text and blocked status. ReloadContacts throws away the previous data service
 * and view under a lock and builds new ones. The new query is ordered by last then first name,
 * keeps the grid's earlier sort descriptors, and gets grouping and filters added before the old
 * current position is restored. A reload runs on Initialize, on each SearchText change and when
 * DataService reports inserts or deletes. The context-menu methods pass a phone number to
 * MainViewModel, a contact to ContactManager and an address to the maps helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Model;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Database;
using Telerik.Windows.Data;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    public class ContactsViewModel : ViewModelBase
    {
        #region Fields

        private static readonly Logger sLog = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Owns the query behind Contacts, kept so it can be disposed when the view is rebuilt.
        /// </summary>
        private DataService _contactsService;
        /// <summary>
        /// Serializes the dispose-and-rebuild steps in ReloadContacts so two reloads cannot
        /// interleave their swaps.
        /// </summary>
        private readonly object _contactsLock = new object();
        private VirtualQueryableCollectionView _contacts;
        private string _searchText;

        #endregion

        #region Properties

        public VirtualQueryableCollectionView Contacts
        {
            get { return _contacts; }
            set
            {
                // ReloadContacts sets null and then a new view, and each of these distinct
                // references raises its own notification.
                if (value != _contacts)
                {
                    _contacts = value;
                    OnPropertyChanged("Contacts");
                }
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Only a changed value reloads; null and empty both mean no search filter in
                // ReloadContacts.
                if (value != _searchText)
                {
                    _searchText = value;
                    OnPropertyChanged("SearchText");
                    ReloadContacts();
                }
            }
        }

        #endregion

        #region Methods: ViewModelBase

        public override void Initialize()
        {
            if (IsInitialized) return;
            OnInitialized();
            ReloadContacts();
	        // Initialize returns early once initialized, so this handler is attached only once.
	        // The static event holds only a weak reference, so a discarded view model can be collected.
	        var weakSelf = new WeakReference(this);
	        DataService.DataChanged += (d, e) =>
			{	            
				var self = weakSelf.Target as ContactsViewModel;
				// Updates are ignored, so only inserts and deletes rebuild the view; after the
				// view model is collected Target is null and the handler does nothing.
				if (self != null && (Equals(e.ChangeType, ChangeType.Inserted) || Equals(e.ChangeType, ChangeType.Deleted)))
					self.ExecuteOnDispatcher(self.ReloadContacts);
			};
        }

        #endregion

        #region Methods: Context Menu on Item

        public void Call(PhoneNumber phoneNumber)
        {
            // Resolves MainViewModel on every call and passes only the number string.
            DependencyResolver.Resolve<MainViewModel>().StartCall(phoneNumber.Number);
        }

        public void OpenContact(Contact contact)
        {
            ContactManager.Current.OpenContact(contact);
        }

        public void OpenMaps(Contact contact)
        {
            // Parts are joined with single spaces, e.g. "Main St 1", "Springfield", "12345" gives
            // "Main St 1 Springfield 12345"; String.Concat turns null parts into empty strings.
            GoogleMapsHelper.Current.OpenMaps(String.Concat(new[]
				{
					contact.Street, " ",
					contact.City, " ",
					contact.ZipCode
				}));
        }
        #endregion

        #region ReloadContacts

        /// <summary>
        /// For performance reasons, we do search in database (and EF VirtualQueryableCollectionView)
        /// And we do sorting within Grid (see ContactsView.xaml)
        /// </summary>
        public void ReloadContacts()
        {
            // Read before the old view is disposed; 0 when there is no view yet.
            var selectedIndex = Contacts != null ? Contacts.CurrentPosition : 0;

            lock (_contactsLock)
            {

                // Cleanup old Contacts
                if (_contactsService != null)
                {
                    _contactsService.Dispose();
                    _contactsService = null;
                }

                List<ISortDescriptor> currentSortDescriptors = null;
                if (Contacts != null)
                {
                    var oldContacts = Contacts;
                    // Copied into a list before disposal so the user's grid sorting is carried
                    // onto the new view.
                    currentSortDescriptors = oldContacts.SortDescriptors.ToList();
                    // Cleared before disposal so bindings drop the old view first.
                    Contacts = null;

                    oldContacts.Dispose();
                }


                _contactsService = DataService.Create();
                // Base order; the copied grid sort descriptors are applied on top of it.
                var cq = _contactsService.CreateQuery<Contact>()
                    .OrderBy(a => a.LastName)
                    .ThenBy(a => a.FirstName);

                Contacts = new VirtualQueryableCollectionView(cq);
                if (currentSortDescriptors != null)
                {
                    Contacts.SortDescriptors.AddRange(currentSortDescriptors);
                }

                Contacts.Refresh();

                // GRouping
                Contacts.GroupDescriptors.Add(new GroupDescriptor());

                // Apply Filters
                var contactsFilter = new CompositeFilterDescriptor();
                // Requires a contact to pass both the blacklist group and the search group; with
                // neither added the composite holds no filters.
                contactsFilter.LogicalOperator = FilterCompositionLogicalOperator.And;

                // Filter blacklist
                if (!ConfigurationManager.Current.GetSetting<ContactsSettings>().ShowBlockedContacts)
                {
                    // Added only when the setting hides blocked contacts.
                    var blacklistFilter = new CompositeFilterDescriptor();
                    blacklistFilter.LogicalOperator = FilterCompositionLogicalOperator.And;

                    // A contact passes this group only if none of its numbers is blocked.
                    var contactsBlockedFilter = new FilterDescriptor("IsBlocked", FilterOperator.IsEqualTo, false);

                    blacklistFilter.FilterDescriptors.Add(contactsBlockedFilter);

                    contactsFilter.FilterDescriptors.Add(blacklistFilter);
                }

                // Filter Search Text.
                if (!String.IsNullOrEmpty(SearchText))
                {
                    var searchTextFilter = new CompositeFilterDescriptor();
                    // A contact matches if any one field contains the text, e.g. "12" matches a
                    // number "0123" even if no name contains it.
                    searchTextFilter.LogicalOperator = FilterCompositionLogicalOperator.Or;

                    searchTextFilter.FilterDescriptors.Add(new FilterDescriptor("LastName", FilterOperator.Contains, SearchText));
                    searchTextFilter.FilterDescriptors.Add(new FilterDescriptor("FirstName", FilterOperator.Contains, SearchText));
                    searchTextFilter.FilterDescriptors.Add(new FilterDescriptor("PhoneNumbers.Number", FilterOperator.Contains, SearchText));

                    contactsFilter.FilterDescriptors.Add(searchTextFilter);
                }

                Contacts.FilterDescriptors.LogicalOperator = FilterCompositionLogicalOperator.And;
                Contacts.FilterDescriptors.Add(contactsFilter);
            }

            // 0 covers both a first-row selection and no earlier view; otherwise the old index is
            // reused, so position 5 before a search lands on whichever contact is fifth in the new
            // filtered list.
            if (selectedIndex == 0)
                Contacts.MoveCurrentToFirst();
            else
                Contacts.MoveCurrentToPosition(selectedIndex);
        }


        #endregion
    }
}
