/*
 * View models for two kinds of tree nodes in the contact transfer view, both backed by the local
 * contact database through DatabaseTransferContext.Current. CallItContactItem wraps one Contact:
 * its title follows the contact's display name, and its children are phone-number items. Phone
 * book entries and phone numbers dropped on it are written into that contact. CallItItem is the
 * root over all contacts: its children are category items built from GetContactsCategories, and
 * collections, contacts and phone book entries dropped on it become new contacts. CallItItem
 * subscribes to ContactsChanged when it is constructed, and Dispose must be called to remove that
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Transfer;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Properties;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Backend.CommandInterpreter;
using Telerik.Windows.Controls;
using System.Windows;
using zalnomex.CallIt.Frontend.Views.ContactTransfer;
using System.Windows.Controls;
using System.Windows.Input;
using zalnomex.CallIt.Configuration;
using Microsoft.Win32;
using zalnomex.CallIt.Utilities.Conversions;
using zalnomex.CallIt.Backend.Misc;
using Holders;
using zalnomex.CallIt.Frontend.Components.Mvvm;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    #region CallItContactItem
    /// <summary>
    /// A ContactItem from my own database
    /// </summary>
    public class CallItContactItem : TransferItem
    {
        /// <summary>
        /// The wrapped contact, fixed for the node's lifetime; its events drive the title and the
        /// children refresh.
        /// </summary>
        private readonly Contact _contact;

        public CallItContactItem(Contact contact)
        {
            _contact = contact;

            // Any property change refreshes the title and raises IsDeleted, so a change in the
            // contact's ItemState also reaches bindings on IsDeleted.
            _contact.PropertyChanged += OnContactPropertyChanged;
            // Adding or removing a phone number reloads the children, but only once they have been
            // loaded.
            _contact.PhoneNumbers.AssociationChanged += OnCollectionChanged;

            // Sets the title at once, so the node shows a name before any change event fires.
            UpdateDisplayName();
        }
        public override bool CanLoadChildren
        {
            get
            {
                return true;
            }
        }
        public Contact Contact
        {
            get
            {
                return _contact;
            }
        }
        public override ItemState ItemState
        {
            get
            {
                return _contact.ItemState;
            }
        }
        public override ITransferable Transferable
        {
            get
            {
                // A removed contact yields null, so dragging it elsewhere transfers nothing; the
                // AddTransferable methods return early on null.
                if (_contact.ItemState == ItemState.Removed)
                {
                    return null;
                }

                return TransferTools.CreateTransferableContact(_contact);
            }
        }

        public override void AddChild(TransferItem child)
        {
            var transferable = child.Transferable;
            AddTransferable(transferable);
        }
        /// <summary>
        /// A child that is already in Children is refused, so dropping an item back on its own
        /// parent does nothing; otherwise only phone book entries and phone numbers are accepted.
        /// </summary>
        public override bool CanAddChild(TransferItem child)
        {
            if (!Children.Contains(child))
            {
                return CanAddTransferable(child.Transferable);
            }

            return false;
        }
        private void AddTransferable(ITransferable transferable)
        {
            if (transferable == null)
            {
                return;
            }

            if (transferable is TransferablePhoneBookEntry)
            {
                DatabaseTransferContext.Current.AddPhoneNumberFromTransferablePhoneBookEntry((TransferablePhoneBookEntry)transferable, _contact);
            }
            if (transferable is TransferablePhoneNumber)
            {
                DatabaseTransferContext.Current.AddPhoneNumberFromTransferablePhoneNumber((TransferablePhoneNumber)transferable, _contact);
            }
        }
        private bool CanAddTransferable(ITransferable transferable)
        {
            if (transferable == null)
            {
                return false;
            }

            bool returnValue = false;
            // Type tests are ORed together, so the result is true only for the two types that
            // AddTransferable handles.
            returnValue |= transferable is TransferablePhoneBookEntry;
            returnValue |= transferable is TransferablePhoneNumber;
            return returnValue;
        }
        private void OnContactPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateDisplayName();
            OnPropertyChanged("IsDeleted");
        }
        private void OnCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // A node that is not yet loaded needs no refresh, because its children are read fresh
            // from the contact when it loads.
            if (AreChildrenLoaded) LoadChildren(true);
        }
        private void UpdateDisplayName()
        {
            Title = _contact.DisplayName;
        }

        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            var phoneNumberCollection = _contact.PhoneNumbers;
            // Select is deferred, so each enumeration creates new CallItPhoneNumberItem wrappers
            // over the current phone numbers.
            return phoneNumberCollection.Select(phoneNumber => new CallItPhoneNumberItem(phoneNumber));
        }
    }
    #endregion

    #region CallItItem
    /// <summary>
    /// ViewModel of all my own contacts stored in my local database
    /// </summary>
    public class CallItItem : TransferItem
    {
        public CallItItem()
        {
            // Runs before the subscription; while children are not loaded, this sets the fixed
            // fallback title without counts.
            UpdateDisplayName();

            // The shared context keeps this handler until Dispose removes it.
            DatabaseTransferContext.Current.ContactsChanged += OnContactsUpdated;
        }

        public override bool CanLoadChildren
        {
            get
            {
                return true;
            }
        }
        public override ITransferable Transferable
        {
            get
            {
                // Builds a new collection on every read. For example, with 5 contacts of which 1
                // is Removed, dragging the root carries a collection of 4 contacts.
                var col = new TransferableCollection();
                var allContacts = DatabaseTransferContext.Current.GetContacts()
                    .Where(contact => contact.ItemState != ItemState.Removed);
                
                foreach (var contact in allContacts.Select(contact => TransferTools.CreateTransferableContact(contact)))
                {
                    col.Add(contact);
                }

                return col;
            }
        }

        public override void AddChild(TransferItem child)
        {
            var transferable = child.Transferable;
            AddTransferable(transferable);
        }
        public override bool CanAddChild(TransferItem child)
        {
            // Same rule as on the contact node: an existing child is refused, and otherwise the
            // type of its transferable decides.
            if (!Children.Contains(child))
            {
                return CanAddTransferable(child.Transferable);
            }

            return false;
        }
        private void AddTransferable(ITransferable transferable)
        {
            if (transferable == null)
            {
                return;
            }

            // Collections are unpacked recursively, so nested collections are flattened. Elements
            // of any type other than the three handled here, such as a phone number, are passed
            // over.
            if (transferable is TransferableCollection)
            {
                var col = (TransferableCollection)transferable;
                col.ForEach(t => AddTransferable(t));
            }
            if (transferable is TransferableContact)
            {
                DatabaseTransferContext.Current.AddContactFromTransferableContact((TransferableContact)transferable);
            }
            if (transferable is TransferablePhoneBookEntry)
            {
                DatabaseTransferContext.Current.AddContactFromTransferablePhoneBookEntry((TransferablePhoneBookEntry)transferable);
            }
        }
        private bool CanAddTransferable(ITransferable transferable)
        {
            if (transferable == null)
            {
                return false;
            }

            bool returnValue = false;
            // A collection is accepted without looking at its contents; unsupported elements are
            // only skipped later, during AddTransferable.
            returnValue |= transferable is TransferableCollection;
            returnValue |= transferable is TransferableContact;
            returnValue |= transferable is TransferablePhoneBookEntry;
            return returnValue;
        }
        /// <summary>
        /// The transfer context holds these handlers, so without this unsubscribe the context would
        /// keep this node alive and keep calling it.
        /// </summary>
        public override void Dispose()
        {
            DatabaseTransferContext.Current.ContactsChanged -= OnContactsUpdated;
        }

        private void DisconnectingFromDataSource(object sender, EventArgs e)
        {
            if (!AreChildrenLoaded)
            {
                return;
            }

            RefreshList();
        }
        private void ConnectedToDataSource(object sender, EventArgs e)
        {
            UpdateDisplayName();
        }
        /// <summary>
        /// Returns before the title update as well, so an unloaded root keeps its fallback title
        /// until it loads.
        /// </summary>
        private void OnContactsUpdated(object sender, EventArgs e)
        {
            if (!AreChildrenLoaded)
            {
                return;
            }

            RefreshList();
            UpdateDisplayName();
        }
        private void RefreshList()
        {
            // Changes Children on the UI dispatcher, whatever thread raised the change event,
            // because the node tree is bound to the UI.
            UiDispatcher.Invoke(new Action(() =>
            {
                UpdateAlphabet();
            }));
        }
        private void UpdateDisplayName()
        {
            // Once loaded, the title is formatted with three counts in order: unchanged, added,
            // removed. For example, 7 unchanged, 2 added and 1 removed pass the arguments 7, 2 and
            // 1. Contacts in any other state are not counted.
            if (AreChildrenLoaded)
            {
                // A list snapshot, so the three counts are taken over the same contacts.
                List<Contact> allContacts = DatabaseTransferContext.Current.Contacts.ToList();
                var text = new LocString();
                text.Key = "owndatabase/name";
                text.DefaultText = ResourceStrings.GetString(91872);
                text.Description = ResourceStrings.GetString(91872);
                Title = Shared.Localization.Localization.Format(text,
                    allContacts.Count(c => c.ItemState == ItemState.Unchanged),
                    allContacts.Count(c => c.ItemState == ItemState.Added),
                    allContacts.Count(c => c.ItemState == ItemState.Removed));
                return;
            }

            // The title used before children are loaded, formatted without counts.
            var fallbackText = new LocString();
            fallbackText.Key = ResourceStrings.GetString(12620);
            fallbackText.DefaultText = ResourceStrings.GetString(12620);
            fallbackText.Description = ResourceStrings.GetString(12620);
            Title = Shared.Localization.Localization.Format(fallbackText);
        }

        private void UpdateAlphabet()
        {
            // Merges rather than rebuilds: existing category nodes are kept with their loaded
            // children, missing ones are added, and stale ones are removed. The snapshot list
            // serves the repeated Contains checks below.
            var alphabet = DatabaseTransferContext.Current.GetContactsCategories().ToList();
            foreach (var initial in alphabet)
            {
                var categoryItem = Children.OfType<CallItCategoryItem>().FirstOrDefault(i => i.Category == initial);
                if (categoryItem == null)
                {
                    // New categories are appended at the end of Children, not inserted in category
                    // order.
                    Children.Add(new CallItCategoryItem(initial));
                }
            }

            // Iterates a copy because Children is changed inside the loop; removing items from a
            // list while enumerating it would throw.
            foreach (var categoryItem in Children.OfType<CallItCategoryItem>().ToList())
            {
                if (!alphabet.Contains(categoryItem.Category))
                {
                    Children.Remove(categoryItem);
                }
            }
        }
        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            // The first load creates one category item for each category, in the order the context
            // returns them.
            var alphabet = DatabaseTransferContext.Current.GetContactsCategories();
            return alphabet.Select(initial => new CallItCategoryItem(initial));
        }
    }
    #endregion
}
