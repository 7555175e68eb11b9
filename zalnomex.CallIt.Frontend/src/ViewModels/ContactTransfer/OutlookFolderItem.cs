/*
 * Presents an Outlook folder as a node in the contact transfer tree. Its children are its
 * subfolders followed, for contact folders only, by one item per distinct contact category. Items
 * dropped on it are turned into Outlook contacts in that folder. It listens to three change events
 * on the shared OutlookTransferContext.Current to keep its title and category children in step
 * with the folder's contacts, and Dispose detaches the same handlers. Its Transferable packs the
 * folder's contacts that are not marked removed into one collection.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Holders;
using Microsoft.Office.Interop.Outlook;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Outlook;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;

#endregion

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class OutlookFolderItem : TransferItem
    {
        #region Fields

        /// <summary>
        /// The Outlook folder this node stands for; every query and insert made through
        /// OutlookTransferContext.Current is scoped to it.
        /// </summary>
        private readonly OutlookFolder _folder;

        #endregion

        #region Constructors and Destructors

        public OutlookFolderItem(OutlookFolder folder)
        {
            this._folder = folder;
            // The handlers are attached to the shared context, which outlives this item, so
            // Dispose must detach them or the item stays referenced and keeps reacting to changes.
            OutlookTransferContext.Current.ContactChanged += this.OnLocalizationChanged;
            OutlookTransferContext.Current.ContactsChanged += this.Parent_ContactsChanged;
            OutlookTransferContext.Current.ContactCategoryChanged += this.OnLocalize_LanguageChanged;
            // Sets the first title; which format is used depends on AreChildrenLoaded at this
            // moment.
            this.UpdateDetails();
        }

        #endregion

        #region Public Properties

        public override bool CanLoadChildren
        {
            get
            {
                // True for every folder type, because subfolders are listed as children even when
                // the folder holds no contacts.
                return true;
            }
        }

        public override ITransferable Transferable
        {
            get
            {
                var transferables = new TransferableCollection();
                // Contacts whose ItemState is Removed are skipped, so a folder with 3 unchanged, 1
                // modified and 2 removed contacts yields 4 transferables. A new collection is
                // built on every get.
                foreach (var contactItem in OutlookTransferContext.Current.GetContacts(this._folder).Where(d => d.ItemState != ItemState.Removed))
                {
                    transferables.Add(TransferTools.CreateTransferableContact(contactItem));
                }

                return transferables;
            }
        }

        #endregion

        #region Public Methods and Operators

        public override void AddChild(TransferItem child)
        {
            // child.Transferable is read once and handed on; AddTransferable returns early on
            // null.
            var transferable = child.Transferable;
            this.AddTransferable(transferable);
        }

        public override bool CanAddChild(TransferItem child)
        {
            // Only folders whose default item type is contacts accept drops; a mail or calendar
            // folder returns false whatever the child is.
            if (this._folder.DefaultItemType == OlItemType.olContactItem)
            {
                return this.CanAddTransferable(child.Transferable);
            }
            return false;
        }

        public override void Dispose()
        {
            base.Dispose();

            OutlookTransferContext.Current.ContactChanged -= this.OnLocalizationChanged;
            OutlookTransferContext.Current.ContactCategoryChanged -= this.OnLocalize_LanguageChanged;
            OutlookTransferContext.Current.ContactsChanged -= this.Parent_ContactsChanged;
        }

        #endregion

        #region Methods

        private void AddTransferable(ITransferable transferable)
        {
            if (transferable == null)
            {
                return;
            }

            // Collections are flattened recursively, each element going back through this method,
            // so nested collections end up as single contacts. The checks are separate ifs, not
            // else-ifs, so a value is also tested against each of the following types.
            if (transferable is TransferableCollection)
            {
                ((TransferableCollection)transferable).ForEach(this.AddTransferable);
            }

            if (transferable is TransferableContact)
            {
                OutlookTransferContext.Current.AddContactFromTransferableContact((TransferableContact)transferable, this._folder, null);
            }

            if (transferable is TransferablePhoneBookEntry)
            {
                OutlookTransferContext.Current.AddContactFromTransferablePhoneBookEntry((TransferablePhoneBookEntry)transferable, this._folder, null);
            }
        }

        private bool CanAddTransferable(ITransferable transferable)
        {
            // Accepts exactly the three types that AddTransferable acts on, and rejects null.
            return transferable != null
                   && (transferable is TransferableCollection || transferable is TransferableContact
                       || transferable is TransferablePhoneBookEntry);
        }

        private void OnLocalize_LanguageChanged(object sender, EventArgs e)
        {
            // Before children are loaded there are no category items to keep in sync, so the event
            // is ignored.
            if (!this.AreChildrenLoaded)
            {
                return;
            }

            this.RefreshCategoryItems();
        }

        private void OnLocalizationChanged(object sender, EventArgs e)
        {
            if (!this.AreChildrenLoaded)
            {
                return;
            }

            // Updates the title counts and then queues the category sync.
            this.UpdateDetails();
            this.RefreshCategoryItems();
        }

        private void RefreshCategoryItems()
        {
            // Children is changed on the UI dispatcher rather than on the thread that raised the
            // event; BeginInvoke queues the work without waiting for it.
            UiDispatcher.BeginInvoke(this.RefreshCategoryItemsSimple);
        }

        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            // Subfolders come first and are yielded lazily, whatever the folder type.
            foreach (var folder in OutlookTransferContext.Current.GetFolders(this._folder))
            {
                yield return new OutlookFolderItem(folder);
            }

            if (this._folder.DefaultItemType != OlItemType.olContactItem)
            {
                yield break;
            }

            // Distinct drops repeated category names so each category gets exactly one child item.
            var categories = OutlookTransferContext.Current.GetContactsCategories(this._folder).Distinct();
            foreach (var category in categories)
            {
                yield return new OutlookFolderCategoryItem(this._folder, category);
            }
        }

        private void RefreshCategoryItemsSimple()
        {
            // Materialized once and used both to add missing items and to remove stale ones.
            // Example: loaded {A, B}, current {B, C}; C is added, A removed, B kept.
            var items = OutlookTransferContext.Current.GetContactsCategories(this._folder).ToList();
            foreach (var name in items)
            {
                var itemName = name;
                if (!this.Children.OfType<OutlookFolderCategoryItem>().Any(d => d.Category == itemName))
                {
                    this.Children.Add(new OutlookFolderCategoryItem(this._folder, itemName));
                }
            }

            // Copied to a list first because Children is modified inside the loop.
            var loadedItems = this.Children.OfType<OutlookFolderCategoryItem>().ToList();
            foreach (var loadedItem in loadedItems)
            {
                if (!items.Contains(loadedItem.Category))
                {
                    this.Children.Remove(loadedItem);
                }
            }
        }

        #endregion

        #region Private Methods and Operators

        private void Parent_ContactsChanged(object sender, EventArgs e)
        {
            // Runs whether or not children are loaded; UpdateDetails picks the title format
            // itself.
            this.UpdateDetails();
        }

        private void UpdateDetails()
        {
            // The counted title is used only when children are loaded and the folder holds
            // contacts.
            if (this.AreChildrenLoaded && this._folder.DefaultItemType == OlItemType.olContactItem)
            {
                var loadedContacts = OutlookTransferContext.Current.GetContacts(this._folder);
                var format = new LocString
                {
                    Key = ResourceStrings.GetString(63234),
                    DefaultText = ResourceStrings.GetString(63317),
                    Text = ResourceStrings.GetString(63317)
                };

                // Arguments are passed positionally: folder name, then the counts of Unchanged,
                // Modified and Removed contacts; with 3, 1 and 2 those numbers go into the format
                // in that order.
                this.Title = format.Format(
                    this._folder.Name,
                    loadedContacts.Count(d => d.ItemState == ItemState.Unchanged),
                    loadedContacts.Count(d => d.ItemState == ItemState.Modified),
                    loadedContacts.Count(d => d.ItemState == ItemState.Removed));
                return;
            }

            // Fallback for non-contact folders or unloaded children: only the folder name is
            // formatted.
            var folderFormat = new LocString
            {
                Key = ResourceStrings.GetString(91959),
                DefaultText = ResourceStrings.GetString(91959),
                Text = ResourceStrings.GetString(91959)
            };

            this.Title = folderFormat.Format(this._folder.Name);
        }

        #endregion
    }
}
