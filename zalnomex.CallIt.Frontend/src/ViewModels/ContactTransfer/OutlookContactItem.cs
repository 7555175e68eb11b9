using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    #region using

    using zalnomex.CallIt.Frontend.Outlook;
    using zalnomex.CallIt.Shared;
    using zalnomex.CallIt.Shared.Async;
    using zalnomex.CallIt.Shared.Database;
    using OutlookContact = zalnomex.CallIt.Frontend.Outlook.OutlookContactItem;

    #endregion
    
    /// <summary>
    /// UI item for Outlook contact transfer.
    /// </summary>
    public class OutlookContactItem : TransferItem
    #region body

    {
        /// <summary>
        /// Contact to transfer.
        /// </summary>
        private readonly OutlookContact _contact;

        #region ctor

        /// <summary>
        /// Initialize a new instance of <see cref="OutlookContactItem"/>.
        /// </summary>
        /// <param name="contact">Contact to transfer.</param>
        public OutlookContactItem(OutlookContact contact)
        #region ctor body

        {
            _contact = contact;
            // The contact holds only a weak reference to this item; the handler removes itself
            // once the item has been collected.
            WeakReference weakSelf = new WeakReference(this);
            PropertyChangedEventHandler handler = null;
            handler = (sender, e) =>
            {
                OutlookContactItem self = weakSelf.Target as OutlookContactItem;
                if (self != null)
                    self.OnPropertyChanged(sender, e);
                else
                    contact.PropertyChanged -= handler;
            };
            _contact.PropertyChanged += handler;

            // The handler fires only on later changes, so the state and title are set once here.
            OnStateChanged();
            Title = _contact.FileAs;
        }

        #endregion

        #endregion

        #region public

        /// <summary>
        /// Gets a value indicating whether child items can be loaded.
        /// </summary>
        public override Boolean CanLoadChildren
        {
            // This is always true, even for a contact without numbers. Loading then produces no
            // children.
            get { return true; }
        }

        /// <summary>
        /// Gets the contact.
        /// </summary>
        public OutlookContact Contact
        {
            get { return _contact; }
        }

        /// <summary>
        /// Gets the state of the contact.
        /// </summary>
        public override ItemState ItemState
        {
            get { return _contact.ItemState; }
        }

        /// <summary>
        /// Gets a transferable, or null if the contact was deleted.
        /// </summary>
        public override ITransferable Transferable
        {
            // A deleted contact yields null. CanAddTransferable rejects null and AddTransferable
            // ignores it, so a deleted contact can never be dropped elsewhere.
            get { return ItemState != ItemState.Removed ? TransferTools.CreateTransferableContact(_contact) : null; }
        }

        /// <summary>
        /// Add child to contact.
        /// </summary>
        /// <param name="child">
        /// Child to transfer.
        /// </param>
        public override void AddChild(TransferItem child)
        {
            var transferable = child.Transferable;
            AddTransferable(transferable);
        }

        /// <summary>
        /// Determine if a child can be added to contact.
        /// </summary>
        /// <param name="child">
        /// Child to transfer.
        /// </param>
        /// <returns>
        /// true, if the child is not this and its transferable can be added; otherwise false.
        /// </returns>
        public override Boolean CanAddChild(TransferItem child)
        {
            // An item must not be dropped onto itself. Any other child is accepted only for phone
            // book entries and phone numbers.
            return child != this && CanAddTransferable(child.Transferable);
        }

        #endregion

        #region private

        /// <summary>
        /// Add a transferable to the contact.
        /// </summary>
        /// <param name="transferable">
        /// Transferable to add.
        /// </param>
        private void AddTransferable(ITransferable transferable)
        #region AddTransferable body

        {
            if (transferable == null)
                return;
            // The casts are what select the typed overloads. Passed as ITransferable, the call
            // would resolve to this method again and recurse without end. Any other transferable
            // kind is ignored.
            if (transferable is TransferablePhoneBookEntry)
                AddTransferable((TransferablePhoneBookEntry) transferable);
            if (transferable is TransferablePhoneNumber)
                AddTransferable((TransferablePhoneNumber) transferable);
        }

        #endregion

        /// <summary>
        /// Add a phone number transferable to the contact.
        /// </summary>
        /// <param name="transferable">
        /// Phone number transferable to add.
        /// </param>
        private void AddTransferable(TransferablePhoneNumber transferable)
        #region AddTransferable body

        {
            // A dropped phone number keeps its own number type, so no prompt is needed and the add
            // runs at once.
            OutlookTransferContext.Current.SetContactPhoneNumber(_contact, transferable.NumberType, transferable.PhoneNumber);
        }

        #endregion

        /// <summary>
        /// Add a phone book entry transferable to the contact.
        /// </summary>
        /// <param name="transferable">
        /// Phone book entry transferable to add.
        /// </param>
        private void AddTransferable(TransferablePhoneBookEntry transferable)
        #region AddTransferable body

        {
            var pnTask = TransferTools.ChoosePhoneNumberType();
            // The number is added only after the user has picked a number type, so AddChild
            // returns before the contact changes. pnTask.Result is read inside the continuation,
            // once the choice is available.
            pnTask.ContinueWith(() => OutlookTransferContext.Current.SetContactPhoneNumber(_contact, pnTask.Result, transferable.PhoneNumber));
        }
 
        #endregion


        /// <summary>
        /// Determine if a phone book entry or phone number transferable can be added to the contact.
        /// </summary>
        /// <param name="transferable">
        /// Transferable to add.
        /// </param>
        /// <returns>
        /// true, if the transferable is a phone book entry or phone number transferable; otherwise false.
        /// </returns>
        private Boolean CanAddTransferable(ITransferable transferable)
        #region CanAddTransferable body

        {
            return transferable != null && (transferable is TransferablePhoneBookEntry || transferable is TransferablePhoneNumber);
        }

        #endregion

        #region event

        /// <summary>
        /// Event handler for contact property changed.
        /// </summary>
        /// <param name="sender">
        /// Object the property belongs to.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void OnPropertyChanged(Object sender, PropertyChangedEventArgs e)
        #region OnPropertyChanged body

        {
            // These are ordinal comparisons of distinct names, so at most one branch runs per
            // event.
            if (String.Equals(e.PropertyName, "State"))
                OnStateChanged();
            if (String.Equals(e.PropertyName, "Name"))
                Title = _contact.FileAs;
            // The contact's DisplayText change is relayed under the same name so bindings on this
            // item refresh.
            if (String.Equals(e.PropertyName, "DisplayText"))
                NotifyPropertyChanged("DisplayText");
        }

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// Update the item state.
        /// </summary>
        private void OnStateChanged()
        #region OnStateChanged

        {
            NotifyPropertyChanged("ItemState");
        }

        #endregion

        #region downwards

        /// <summary>
        /// Lazily load the child items.
        /// </summary>
        /// <returns>Child items.</returns>
        protected override IEnumerable<TransferItem> LoadChildrenCore()
        #region LoadChildrenCore body

        {
            return LoadChildren();
        }

        #endregion

        /// <summary>
        /// Lazily load one child item per phone number of the contact.
        /// </summary>
        /// <returns>Child items.</returns>
        private IEnumerable<TransferItem> LoadChildren()
        #region LoadChildren body

        {
            // This runs lazily, again on each enumeration, and creates new child items each time.
            // Null or empty numbers get no child, so a contact without numbers yields an empty
            // sequence. Children always appear in this fixed order, the numbers and types that
            // TransferTools.CreateTransferableContact reads.
            if (!String.IsNullOrEmpty(_contact.BusinessTelephoneNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Business, _contact.BusinessTelephoneNumber);
            if (!String.IsNullOrEmpty(_contact.Business2TelephoneNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Business2, _contact.Business2TelephoneNumber);
            if (!String.IsNullOrEmpty(_contact.HomeTelephoneNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Home, _contact.HomeTelephoneNumber);
            if (!String.IsNullOrEmpty(_contact.Home2TelephoneNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Home2, _contact.Home2TelephoneNumber);
            if (!String.IsNullOrEmpty(_contact.MobileTelephoneNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Mobile, _contact.MobileTelephoneNumber);
            if (!String.IsNullOrEmpty(_contact.PrimaryTelephoneNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Main, _contact.PrimaryTelephoneNumber);
            if (!String.IsNullOrEmpty(_contact.CompanyMainTelephoneNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Company, _contact.CompanyMainTelephoneNumber);
            if (!String.IsNullOrEmpty(_contact.BusinessFaxNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Fax, _contact.BusinessFaxNumber);
            if (!String.IsNullOrEmpty(_contact.HomeFaxNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.PrivateFax, _contact.HomeFaxNumber);
            if (!String.IsNullOrEmpty(_contact.OtherTelephoneNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Other, _contact.OtherTelephoneNumber);
        }

        #endregion

        #endregion
    }

    #endregion
}
