/*
 * Builds the tree node that lists the phonebooks stored on the PC and keeps its children in step
 * with the database. The node subscribes to the database's PhoneBooksChanged event at construction
 * and unsubscribes in Dispose. Loading and each change notification both run UpdateChildren on the
 * UI dispatcher, which adds and removes PcPhoneBookItem children against the database's current
 * list. Deleting and editing a child do not remove it. They set the phonebook's ItemState to
 * Deleted or Changed, and a Deleted book can no longer be edited or deleted again.
 */
using zalnomex.CallIt.Frontend.Helper;
using zalnomex.CallIt.Frontend.ViewModels.DB.TransferItem;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Configuration;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Logging;
using zalnomex.CallIt.Shared.Tapi3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class PcPhoneBooksItem : global::zalnomex.CallIt.Frontend.ViewModels.DB.TransferItem.TransferItem
    {
        public PcPhoneBooksItem()
            : base()
        {
            var msg = new LocString();
            msg.Set(LocalizationStrings.Instance.PcPhonebooks);
            this.ItemName = msg;
            // Subscribing here lets the child list follow later database changes. Dispose removes
            // the same handler.
            AppContext.Instance.Database.PhoneBooksChanged += new EventHandler(Database_PhoneBooksChanged);
        }

        public override string ChildrenTypeName
        {
            get
            {
                var msg = new LocString();
                msg.Set(LocalizationStrings.Instance.PhoneBook);
                return msg.ToString();
            }
        }
        public override bool CanLoadChildren
        {
            get
            {
                return true;
            }
        }

        public override bool CanCreateChild()
        {
            return true;
        }

        /// <summary>
        /// A child qualifies only if it is in this node's Children, is a PcPhoneBookItem and its
        /// phonebook is not already marked Deleted. CanEditChild uses the same test.
        /// </summary>
        public override bool CanDeleteChild(DB.TransferItem.TransferItem child)
        {
            if (this.Children.Contains(child))
                if (child is PcPhoneBookItem)
                    if (((PcPhoneBookItem)child).Phonebook.ItemState != ItemState.Deleted)
                        return true;
            return false;

        }

        public override bool CanEditChild(DB.TransferItem.TransferItem child)
        {
            if (this.Children.Contains(child))
                if (child is PcPhoneBookItem)
                    if (((PcPhoneBookItem)child).Phonebook.ItemState != ItemState.Deleted)
                        return true;
            return false;

        }

        public override void CreateChild()
        {
            // Adding a phonebook runs on the UI dispatcher. Any new child comes from the
            // PhoneBooksChanged handling, not from this method.
            App.Current.Dispatcher.Invoke((Action)(() => { AppContext.Instance.Database.AddNewPhonebook(); }));
        }

        public override void DeleteChild(DB.TransferItem.TransferItem child)
        {
            // Deletion only marks the phonebook and every one of its entries as Deleted. The child
            // stays in Children and the records stay in the database.
            if (child is PcPhoneBookItem)
            {
                var pbItem = (PcPhoneBookItem)child;
                pbItem.Phonebook.ItemState = ItemState.Deleted;
                foreach (var entry in pbItem.Phonebook.Entries)
                    entry.ItemState = ItemState.Deleted;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            AppContext.Instance.Database.PhoneBooksChanged -= new EventHandler(Database_PhoneBooksChanged);
        }

        public override void EditChild(DB.TransferItem.TransferItem child)
        {
            if (child is PcPhoneBookItem)
            {
                var pbItem = (PcPhoneBookItem)child;

                var title = new LocString();
                title.Set(LocalizationStrings.Instance.EditPhonebook);
                var msg = new LocString();
                msg.Set(LocalizationStrings.Instance.PhonebookName);
                var txt = ContactTransfer.ItemEditDialog.EditText(title.ToString(), msg.ToString(), pbItem.Phonebook.Name);
                // An empty result leaves the name and ItemState as they were.
                if (txt != string.Empty)
                {
                    pbItem.Phonebook.Name = txt;
                    pbItem.Phonebook.ItemState = ItemState.Changed;
                }
            }
        }

        void Database_PhoneBooksChanged(object sender, EventArgs e)
        {
            // Before the first load there are no children to sync. LoadChildrenCore fills them
            // later from the current database state.
            if (!this.IsLoaded) return;
            UpdateChildren();
        }

        private void UpdateChildren()
        {
            // All changes to Children happen inside the dispatcher call, whichever thread raised
            // the database event.
            App.Current.Dispatcher.Invoke((Action)(() =>
            {
                var books = AppContext.Instance.Database.GetPhoneBooks();
                // A snapshot of the current children is taken so that children can be removed from
                // Children while the loop walks a separate list.
                var childList = this.Children.OfType<PcPhoneBookItem>().ToList();
                // Books are matched to children with ==. For example, if the database holds books
                // A and B and the children show A and C, B is added and C is removed.
                foreach (var book in books)
                    if (!this.Children.OfType<PcPhoneBookItem>().Any(b => b.Phonebook == book))
                        this.Children.Add(new PcPhoneBookItem(book));
                foreach (var child in childList)
                    if (!books.Contains(child.Phonebook))
                        this.Children.Remove(child);
            }));
        }


        protected override IEnumerable<DB.TransferItem.TransferItem> LoadChildrenCore()
        {
            // Children are filled directly by UpdateChildren, so the returned list is always
            // empty.
            UpdateChildren();
            return new List<DB.TransferItem.TransferItem>();
        }
    }
}
