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
            // The contact holds a reference to this item through the handler for as long as the
            // subscription exists.
            _contact.PropertyChanged += OnPropertyChanged;

            // The handler fires only on later changes, so the icon and navigation state are set
            // once here. The flag is false here and true when Name changes later.
            OnStateChanged();
            UpdateNavigationState(false);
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
            get { return _contact.Status; }
        }

        /// <summary>
        /// Gets a transferable, or null if the contact was deleted.
        /// </summary>
        public override ITransferable Transferable
        {
            // A deleted contact yields null. CanAddTransferable rejects null and AddTransferable
            // ignores it, so a deleted contact can never be dropped elsewhere.
            get { return ItemState != ItemState.Deleted ? _contact.GetTransferable() : null; }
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
            CallService.Instance.Add2OutlookContact(_contact, transferable.NumberType, transferable.Number);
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
            var pnTask = UIActions.SelectPhoneNumberType;
            // The number is added only after the user has picked a number type, so AddChild
            // returns before the contact changes. pnTask.Result is read inside the continuation,
            // once the choice is available.
            pnTask.ContinueWith(() => CallService.Instance.Add2OutlookContact(_contact, pnTask.Result, transferable.Number));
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
                UpdateNavigationState(true);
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
            UpdateItemIcon(_contact.State);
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
            // sequence. Children always appear in this fixed order, and the general PhoneNumber is
            // listed with type Unknown.
            if (!String.IsNullOrEmpty(_contact.PhoneNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Unknown, _contact.PhoneNumber);
            if (!String.IsNullOrEmpty(_contact.HomeNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Home, _contact.HomeNumber);
            if (!String.IsNullOrEmpty(_contact.OfficeNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Office, _contact.OfficeNumber);
            if (!String.IsNullOrEmpty(_contact.CellNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Cell, _contact.CellNumber);
            if (!String.IsNullOrEmpty(_contact.OtherNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Other, _contact.OtherNumber);
            if (!String.IsNullOrEmpty(_contact.Business1Number))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Business1, _contact.Business1Number);
            if (!String.IsNullOrEmpty(_contact.Business2Number))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Business2, _contact.Business2Number);
            if (!String.IsNullOrEmpty(_contact.MainNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Main, _contact.MainNumber);
            if (!String.IsNullOrEmpty(_contact.MobileNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.Mobile, _contact.MobileNumber);
            if (!String.IsNullOrEmpty(_contact.CarRadioNumber))
                yield return new OutlookPhoneNumberItem(_contact, PhoneNumberType.CarRadio, _contact.CarRadioNumber);
        }

        #endregion

        #endregion
    }

    #endregion
}
