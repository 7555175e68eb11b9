/*
 * Wraps a stored phone number as a leaf node of the contact transfer tree, labelled as its type
 * description, a colon and the formatted number. The item listens to the phone number's
 * PropertyChanged and rebuilds its text on every change. Its item state and what it transfers come
 * straight from the wrapped record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class CallItPhoneNumberItem : TransferItem
    {
        private readonly zalnomex.CallIt.Shared.Database.PhoneNumber _phoneNumber;

        public CallItPhoneNumberItem(zalnomex.CallIt.Shared.Database.PhoneNumber phoneNumber)
        {
            _phoneNumber = phoneNumber;
             _phoneNumber.PropertyChanged += OnPhoneNumberOnPropertyChanged;
            UpdateText();
        }

        private void OnPhoneNumberOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateText();
            // Raised for any change on the phone number, whatever property it names.
            OnPropertyChanged("Text");
        }

        private void UpdateText()
        {
            SetText(string.Concat(_phoneNumber.Type.GetDescription(), ": ", _phoneNumber.FormattedNumber));
        }

        public override bool CanLoadChildren
        {
            get
            {
                return false;
            }
        }

        public override zalnomex.CallIt.Shared.Database.ItemState ItemState
        {
            get
            {
                return _phoneNumber.ItemState;
            }
        }

        public zalnomex.CallIt.Shared.Database.PhoneNumber PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
        }

        /// <summary>
        /// Empty, matching CanLoadChildren being false.
        /// </summary>
        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            yield break;
        }

        public override ITransferable Transferable
        {
            get
            {
                // A deleted number returns null, so it carries nothing to transfer. Otherwise the
                // raw Number is parsed and tied back to its record.
                if (_phoneNumber.ItemState != zalnomex.CallIt.Shared.Database.ItemState.Deleted)
                {
                    return zalnomex.CallIt.Shared.PhoneNumber.Parse(_phoneNumber.Number).AsTelephoneNumber(_phoneNumber);
                }
                return null;
            }
        }
    }
}
