/*
 * Represents one phone number of an Outlook contact as a leaf in the transfer tree. The title
 * pairs the translated number type with the number. Setting Number rebuilds the title and writes
 * the value back through the current transfer context. Any PropertyChanged on the contact is
 * re-raised as a Number change, and the item's state and transferable follow the contact.
 */
using System;
using System.Collections.Generic;
using zalnomex.CallIt.Frontend.Components.Converters;
using zalnomex.CallIt.Frontend.Outlook;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class OutlookPhoneNumberItem : TransferItem
    {
        private readonly Outlook.OutlookContactItem contact;
        private readonly PhoneNumberType numberType;
        private string number;

        public OutlookPhoneNumberItem(Outlook.OutlookContactItem contact, PhoneNumberType numberType, string number)
        {
            this.contact = contact;
            this.numberType = numberType;
            this.number = number;

            // The handler reaches this item only through a weak reference, so the contact's
            // subscription does not keep the item alive. After the item is collected, the next
            // contact change removes the handler.
            WeakReference weakSelf = new WeakReference(this);
            // Assigned null first so the lambda can refer to itself when unsubscribing.
            System.ComponentModel.PropertyChangedEventHandler handler = null;
            handler = new System.ComponentModel.PropertyChangedEventHandler((d, e) =>
            {
                OutlookPhoneNumberItem self = weakSelf.Target as OutlookPhoneNumberItem;
                if (self != null)
                {
                    // Every property change on the contact is reported as Number, not only changes
                    // to this number type.
                    self.OnPropertyChanged("Number");
                }
                else
                {
                    contact.PropertyChanged -= handler;
                }
            });
            this.contact.PropertyChanged += handler;

            this.CreateTitle();
        }

        public override bool CanLoadChildren
        {
            get { return false; }
        }

        public Outlook.OutlookContactItem Contact
        {
            get { return this.contact; }
        }

        public override ItemState ItemState
        {
            get { return this.contact.ItemState; }
        }

        public string Number
        {
            get { return this.number; }
            set
            {
                // The title is rebuilt before the write-back. There is no equality check, so
                // assigning the same value still calls SetContactPhoneNumber.
                this.number = value;
                this.CreateTitle();
                this.OnNumberChanged();
            }
        }

        public PhoneNumberType NumberType
        {
            get { return this.numberType; }
        }

        public override ITransferable Transferable
        {
            get
            {
                // When the contact is Removed, no transferable is supplied and null is returned, so
                // this number is not transferred.
                if (this.contact.ItemState != ItemState.Removed)
                {
                    return TransferTools.CreateTransferablePhoneNumber(TransferTools.CreateTransferableContact(this.contact), this.numberType, this.number);
                }

                return null;
            }
        }

        private void CreateTitle()
        {
            // For example, a type translated as "Mobile" with number "123" gives "Mobile: 123".
            this.Title = string.Format("{0}: {1}", EnumTranslationConverter.Convert(this.numberType), this.number);
        }

        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            return new TransferItem[] { };
        }

        private void OnNumberChanged()
        {
            // Goes through the static OutlookTransferContext.Current, so setting Number relies on
            // a current context being set.
            OutlookTransferContext.Current.SetContactPhoneNumber(this.contact, this.numberType, this.number);
        }
    }
}
