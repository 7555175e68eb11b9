/*
 * Shows a searchable, sorted list of contacts with their phone numbers, and lets the view delete
 * or open them. ReloadContacts rebuilds everything: it disposes the previous DataService, opens a
 * new one, queries contacts with their phone numbers, and wraps the query in a Telerik virtual
 * collection view with sorting and filters. A reload runs at initialization, on every change of
 * SearchText, and whenever the shared DataChanged event reports a Contact or PhoneNumber change.
 * Deletions go through the same DataService that produced the displayed contacts, so they act on
 * the entities currently shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Model;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Events;
using zalnomex.CallIt.Shared.Localization;
using Telerik.Windows.Data;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    public class ContactManagerViewModel : ViewModelBase
    {
        /// <summary>
        /// Owns the query behind Contacts; replaced and disposed on each reload, and used by
        /// DeleteContacts to delete and save.
        /// </summary>
        private DataService _dataService;
        /// <summary>
        /// Held for the whole reload so two reloads cannot interleave the dispose-and-recreate of
        /// _dataService.
        /// </summary>
        private readonly object _dataServiceSync = new object();

        private VirtualQueryableCollectionView _contacts;
        private string _searchText;

        public ContactManagerViewModel()
        {
            
        }

        #region Properties

        /// <summary>
        /// Gets or sets the Contacts.
        /// </summary>
        /// <value>
        /// The Contacts.
        /// </value>
        public VirtualQueryableCollectionView Contacts
        {
            get { return _contacts; }
            set
            {
                if (value != _contacts)
                {
                    _contacts = value;
                    OnPropertyChanged("Contacts");
                }
            }
        }

        /// <summary>
        /// Gets or sets the SearchText.
        /// </summary>
        /// <value>
        /// The SearchText.
        /// </value>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Reloads only on a real change, so setting the same text again does not rebuild
                // the view.
                if (value != _searchText)
                {
                    _searchText = value;
                    OnPropertyChanged("SearchText");

                    ReloadContacts();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            // Repeated calls return early, so the DataChanged handler is attached only once per
            // instance.
            if (IsInitialized)
                return;

            OnInitialized();

            ReloadContacts();

            // DataChanged is subscribed on the type, so the instance stays attached until Dispose
            // removes the handler.
            DataService.DataChanged += Contactapp_EntrieChanged;
        }

        /// <summary>
        /// Reacts only to Contact and PhoneNumber changes; the reload is run through the view
        /// model's Dispatcher with a blocking Invoke.
        /// </summary>
        private void Contactapp_EntrieChanged(object sender, DataChangedEventArgs e)
        {
            if (e.EntityType.Equals("Contact") || e.EntityType.Equals("PhoneNumber"))
                Dispatcher.Invoke(new Action(ReloadContacts));
        }

        /// <summary>
        /// Reloads the Contacts.
        /// </summary>
        private void ReloadContacts()
        {
            lock (_dataServiceSync)
            {
                Contacts = null;
                //recordCount of old collectionview
                int oldCount = Contacts != null ? Contacts.Count : 0;

                if (_dataService != null)
                {
                    _dataService.Dispose();
                    _dataService = null;
                }

                if(Contacts != null)
                    Contacts.SourceCollection = null;

                // A new service per reload gives the view a fresh query, so the contacts shown
                // match the current store.
                _dataService = DataService.Create();
                IQueryable<Contact> contacts = _dataService.CreateQuery<Contact>()
                                                            .Include("PhoneNumbers");

                // The query is already ordered by last name, then first name; the sort descriptors
                // below give the view the same two-level order.
                VirtualQueryableCollectionView collectionView =
                new VirtualQueryableCollectionView(contacts.OrderBy(c => c.LastName).ThenBy(c => c.FirstName));

                SortDescriptor sortDescriptor = new SortDescriptor();
                sortDescriptor.Member = "LastName";
                sortDescriptor.SortDirection = ListSortDirection.Ascending;
                collectionView.SortDescriptors.Add(sortDescriptor);

                sortDescriptor = new SortDescriptor();
                sortDescriptor.Member = "FirstName";
                sortDescriptor.SortDirection = ListSortDirection.Ascending;
                collectionView.SortDescriptors.Add(sortDescriptor);

                //create filter composite
                CompositeFilterDescriptor orCompositeFilter = new CompositeFilterDescriptor();
                // The top-level composite joins its child filters with And, so a contact must
                // satisfy every child group that is added.
                orCompositeFilter.LogicalOperator = FilterCompositionLogicalOperator.And;

                //set if hide contacts with no phones
                if(!ConfigurationManager.Current.GetSetting<ContactsSettings>().ShowContactsWithNoPhones)
                {
                    CompositeFilterDescriptor andCompositeFilter = new CompositeFilterDescriptor();
                    // Joined with Or, so a contact with a single phone number already passes
                    // through the first descriptor; contacts with none are hidden.
                    andCompositeFilter.LogicalOperator = FilterCompositionLogicalOperator.Or;
                    
                    andCompositeFilter.FilterDescriptors.Add(new FilterDescriptor("PhoneNumbers.Count", FilterOperator.IsGreaterThan, 0));
                    andCompositeFilter.FilterDescriptors.Add(new FilterDescriptor("PhoneNumbers.Count", FilterOperator.IsGreaterThan, 1));
                    andCompositeFilter.FilterDescriptors.Add(new FilterDescriptor("PhoneNumbers.Count", FilterOperator.IsGreaterThan, 2));

                    orCompositeFilter.FilterDescriptors.Add(andCompositeFilter);
                }
                
                //set if filter exists
                if(!string.IsNullOrEmpty(SearchText))
                {
                    CompositeFilterDescriptor andCompositeFilter = new CompositeFilterDescriptor();
                    // Matches when the text occurs in the first name, the last name or a phone
                    // number. Example: with "mi" and contacts without phones hidden, a contact
                    // shows only if it has a phone and one of those three fields contains "mi".
                    andCompositeFilter.LogicalOperator = FilterCompositionLogicalOperator.Or;
                    andCompositeFilter.FilterDescriptors.Add(new FilterDescriptor("FirstName", FilterOperator.Contains, SearchText));
                    andCompositeFilter.FilterDescriptors.Add(new FilterDescriptor("LastName", FilterOperator.Contains, SearchText));
                    andCompositeFilter.FilterDescriptors.Add(new FilterDescriptor("PhoneNumbers.Number", FilterOperator.Contains, SearchText));

                    orCompositeFilter.FilterDescriptors.Add(andCompositeFilter);
                }

                

                //set global filter
                collectionView.CompositeFilterDescriptors.LogicalOperator = FilterCompositionLogicalOperator.And;
                // With neither setting active the composite is empty.
                collectionView.CompositeFilterDescriptors.Add(orCompositeFilter);

                //bind contacts collectionview
                Contacts = collectionView;
            }
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            NotifyView("Close");
        }

        /// <summary>
        /// Determines whether this instance can delete contacts.
        /// </summary>
        /// <param name="contacts">The contacts.</param>
        /// <returns>
        /// <c>true</c> if this instance can delete contacts; otherwise, <c>false</c>.
        /// </returns>
        public bool CanDeleteContacts(IList contacts)
        {
            // A null selection, or one holding no Contact items, disables deletion; DeleteContacts
            // relies on this check, since it does not test for null.
            if (contacts == null)
                return false;

            return contacts.OfType<Contact>().Any();
        }

        /// <summary>
        /// Deletes the contacts.
        /// </summary>
        /// <param name="contacts">The contacts.</param>
        public void DeleteContacts(IList contacts)
        {
            const string title = LocalizationService.ELEMENT_ID;
            const string question = "CALLIT_DELETE_QUESTION";
            MessageBoxResult result = MessageBox.Show(Shared.Localization.Localization.Format(question),
                                                      Shared.Localization.Localization.Format(title), MessageBoxButton.YesNo,
                                                      MessageBoxImage.Warning);

            // Any answer but Yes leaves the data untouched.
            if (result != MessageBoxResult.Yes)
                return;

            // The selection is copied first, since Contacts.Remove changes the view while the loop
            // runs.
            foreach (Contact contact in contacts.OfType<Contact>().ToList())
            {
                // Phone numbers are deleted before their contact, from a copy of the list.
                foreach (var phoneNumber in contact.PhoneNumbers.ToList())
                {
                    _dataService.DeleteEntity(phoneNumber);

                }
                _dataService.DeleteEntity(contact);
                Contacts.Remove(contact);
            }
            // Saved once, after all deletions, so the whole batch is stored in one call.
            _dataService.SaveChanges();
        }

        public void OpenContact(Contact contact)
        {
            // Opening is handed to the shared ContactManager; CanOpenContact only checks for null.
            ContactManager.Current.OpenContact(contact);
        }

        public bool CanOpenContact(Contact contact)
        {
            return contact != null;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // After the base dispose, the service is released, the view is detached from its
            // source and the static event handler is removed.
            base.Dispose();

            if(_dataService != null)
            {
                _dataService.Dispose();
                _dataService = null;
            }

            if(Contacts != null)
                Contacts.SourceCollection = null;

            DataService.DataChanged -= Contactapp_EntrieChanged;
        }

        #endregion
    }
}
