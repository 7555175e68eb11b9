/*
 * Backs a contacts grid with a virtualized, paged view over the database's contacts and their
 * phone numbers, ordered by last name and then first name. Unless a setting shows all contacts,
 * the view keeps only favorite, most dialed or last dialed contacts, and it applies a contains
 * search on first name, last name and company. Initialize loads the view once and subscribes to
 * DataService.DataChanged, so that contact or phone number changes rebuild the view on the
 * dispatcher; setting SearchText also rebuilds it. Each rebuild disposes the previous DataService
 * and carries the grid's sort descriptors and current position into the new view.
 */
using System;
using System.Collections.Generic;
using System.Data.Objects;
using System.Linq;
using NLog;
using Telerik.Windows.Data;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Configuration;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    /// <summary>
    ///  View model class for the individual display
    /// </summary>
    public class ContactsViewModel : ViewModelBase
    {
        #region consts, vars
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The DataService whose Db feeds the current Contacts view; it is disposed and replaced
        /// together with that view on every reload.
        /// </summary>
        private DataService _ContactsService;
        private VirtualQueryableCollectionView _Contacts;
        private string _SearchText;
        /// <summary>
        /// Serializes ReloadContacts, so one reload cannot dispose the service another reload is
        /// still building on.
        /// </summary>
        private readonly object _Lock = new object();
        #endregion

        #region Constructor

        /// <summary>
        /// default constructor
        /// </summary>
        public ContactsViewModel()
        {
        }
        #endregion

        #region properties
        /// <summary>
        /// Contacts displayed in the grid
        /// </summary>
        public VirtualQueryableCollectionView Contacts
        {
            get { return _Contacts; }
            set
            {
                // Raising only on a real reference change avoids rebinding the grid to the same
                // view.
                if (value != _Contacts)
                {
                    _Contacts = value;
                    OnPropertyChanged("Contacts");
                }
            }
        }

        /// <summary>
        /// Text to search for. Search will occur when changed
        /// </summary>
        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                // An unchanged value skips the database rebuild; null and "" still differ here, so
                // switching between them reloads even though both mean no search.
                if (value != _SearchText)
                {
                    _SearchText = value;
                    OnPropertyChanged("SearchText");
                    ReloadContacts();
                }
            }
        }
        #endregion

        /// <summary>
        /// Initializes the view model, called by the View
        /// </summary>
        public override void Initialize()
        {
            // Prevents a second DataChanged subscription and a duplicate initial load.
            if (IsInitialized)
                return;
            base.Initialize();

            // load the data
            ReloadContacts();

            // handle changed contacts from database. Only reload when changes occurred
            // relevant for this view
            // The static event holds only a weak reference, so a discarded view model can be collected.
            var weakSelf = new WeakReference(this);
            // The dispatcher is captured now because the handler may run on another thread, where
            // the reload must be marshalled back.
            var dispatcher = Dispatcher;
            DataService.DataChanged += (d, e) =>
                {
                    var self = weakSelf.Target as ContactsViewModel;
                    // Changes to other entity types are ignored, so unrelated saves cause no
                    // reload.
                    if (self != null && (e.ObjectType == typeof (Contact) || e.ObjectType == typeof (PhoneNumber)))
                    {
                        dispatcher.BeginInvoke(new Action(self.ReloadContacts));
                    }
                };
        }

        /// <summary>
        /// Call the passed number
        /// </summary>
        /// <param name="phoneNumber">Number to call</param>
        public void Call(PhoneNumber phoneNumber)
        {
            DependencyResolver.Resolve<MainViewModel>().Call(phoneNumber.GetFormattedNumber(), false);
        }

        /// <summary>
        /// Opens the passed contact in the details view
        /// </summary>
        /// <param name="contact">The contact to display</param>
        public void OpenContact(Contact contact)
        {
            Ioc.ApplicationPageHelper.Value.NavigateTo(contact, true);
        }

        /// <summary>
        /// Opens google maps with the passed contact
        /// </summary>
        /// <param name="contact">The contact to search for</param>
        public void OpenMaps(Contact contact)
        {
            GoogleMapsHelper helper = new GoogleMapsHelper();
            // Produces e.g. "Ann Lee 12345"; string.Concat treats null parts as empty, leaving
            // only the spaces.
            string sqlAddress = string.Concat(new[] { contact.FirstName, " ", contact.LastName," ", contact.ZipCode });
            helper.OpenAddress(sqlAddress);
        }

        /// <summary>
        /// Loads the contacts from database
        /// </summary>
        public void ReloadContacts()
        {
            lock (_Lock)
            {
                // Read before the old view is cleared; 0 on the first load.
                var lastPosition = Contacts == null ? 0 : Contacts.CurrentPosition;

                if (_ContactsService != null)
                {
                    _ContactsService.Dispose();
                    _ContactsService = null;
                }

                List<ISortDescriptor> sortDescriptors = null;
                if (Contacts != null)
                {
                    var oldContacts = Contacts;
                    // Sorting is copied into a list before the old view is reset, so the user's
                    // column sort survives the rebuild; it stays null on the first load.
                    sortDescriptors = oldContacts.SortDescriptors.ToList();
                    // Unbinding first means the grid stops reading the old view before its items
                    // are reset.
                    Contacts = null;
                    oldContacts.ResetItems();
                }

                _ContactsService = DataService.GetInstance();

                // Entities loaded through this context take the stored database values over any
                // cached state.
                _ContactsService.Db.Contacts.MergeOption = MergeOption.OverwriteChanges;
                _ContactsService.Db.PhoneNumbers.MergeOption = MergeOption.OverwriteChanges;

                // Phone numbers are fetched with each contact, so rows can list and call numbers
                // without separate queries.
                ObjectQuery<Contact> query = _ContactsService.Db.Contacts.Include("PhoneNumbers");
                var q = query.OrderBy(c => c.LastName).ThenBy(c => c.FirstName);
                // The grid fetches items from the query in pages of 40 as it scrolls.
                var contacts = new VirtualQueryableCollectionView(q) { LoadSize = 40 };
                if (sortDescriptors != null)
                    contacts.SortDescriptors.AddRange(sortDescriptors);

                contacts.FilterDescriptors.Clear();

                // An And of up to two Or groups; e.g. with ShowAllContacts false and SearchText
                // "mi", a contact must be favorite, most dialed or last dialed and also have "mi"
                // in its first, last or company name. With neither condition it stays empty.
                var filter = new CompositeFilterDescriptor
                {
                    LogicalOperator = FilterCompositionLogicalOperator.And
                };
                if (!AppContext.Current.GetSetting<ContactsSettings>().ShowAllContacts)
                {
                    var subfilter = new CompositeFilterDescriptor
                    {
                        LogicalOperator = FilterCompositionLogicalOperator.Or
                    };
                    subfilter.FilterDescriptors.Add(new FilterDescriptor("IsFavorite", FilterOperator.IsEqualTo, true));
                    subfilter.FilterDescriptors.Add(new FilterDescriptor("MostDialed", FilterOperator.IsEqualTo, true));
                    subfilter.FilterDescriptors.Add(new FilterDescriptor("LastDialed", FilterOperator.IsEqualTo, true));
                    filter.FilterDescriptors.Add(subfilter);
                }
                if (!string.IsNullOrEmpty(SearchText))
                {
                    var subfilter = new CompositeFilterDescriptor
                    {
                        LogicalOperator = FilterCompositionLogicalOperator.Or
                    };
                    subfilter.FilterDescriptors.Add(new FilterDescriptor(Contact.PropertyNames.FirstName, FilterOperator.Contains, SearchText));
                    subfilter.FilterDescriptors.Add(new FilterDescriptor(Contact.PropertyNames.LastName, FilterOperator.Contains, SearchText));
                    subfilter.FilterDescriptors.Add(new FilterDescriptor(Contact.PropertyNames.CompanyName, FilterOperator.Contains, SearchText));
                    filter.FilterDescriptors.Add(subfilter);
                }

                contacts.FilterDescriptors.LogicalOperator = FilterCompositionLogicalOperator.And;
                contacts.FilterDescriptors.Add(filter);

                // Restores the row that was current before the reload.
                contacts.MoveCurrentToPosition(lastPosition);
                // Assigned last so bindings only ever see a fully configured view.
                Contacts = contacts;
            }
        }
    }
}
