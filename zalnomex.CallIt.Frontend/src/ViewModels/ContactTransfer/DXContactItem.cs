/*
 * Wraps a DX VCard as a node in the contact-transfer tree, exposing its state, a transferable copy
 * and one child node for each filled phone number. Dropped phone book entries and phone numbers
 * are written into the card's mobile or business number, and the card is then marked Modified
 * unless it is still Added. Because the item listens to the card's PropertyChanged, any edit
 * rebuilds the title and, if the children were already loaded, reloads them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Device.DX.VCards;
using zalnomex.CallIt.Shared.Extensiablity;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    /// <summary>
    /// Repräsentiert einen Telefonbucheintrag im Transfer-Format von DX.
    /// </summary>
    public class DXContactItem : TransferItem
    {
        /// <summary>
        /// The same card instance is handed to every DXPhoneNumberItem created in LoadChildrenCore.
        /// </summary>
        private readonly VCard _contact;
        public DXContactItem(VCard contact)
        {
            _contact = contact;
            // Subscribing before CreateTitle keeps Title and any loaded children in step with
            // later edits to the card.
            _contact.PropertyChanged += _contactPropertyChanged;
            CreateTitle();
        }

        public override bool CanLoadChildren
        {
            get { return true; }
        }

        public VCard Contact
        {
            get { return _contact; }
        }

        public override ItemState ItemState
        {
            get
            {
                // The state is read from VCardState on every access rather than stored on this
                // item.
                return VCardState.GetState(_contact);
            }
        }

        public override ITransferable Transferable
        {
            get
            {
                // A card in the Removed state yields null, and a DXContactItem that receives it
                // ignores it, because InsertChildCore returns on null.
                if (VCardState.GetState(_contact) != ItemState.Removed)
                    return TransferTools.CreateTransferableContact(_contact);

                return null;
            }
        }

        public override void AddChild(TransferItem child)
        {
            // child.Transferable may be null, for example for a removed card, and InsertChildCore
            // then does nothing.
            ITransferable data = child.Transferable;
            InsertChildCore(data);
        }

        public override bool CanAddChild(TransferItem child)
        {
            // Rejects a child that is already in Children and any payload other than a phone book
            // entry or a phone number.
            if ((!Children.Contains(child)) &&
                 CanAddChildCore(child.Transferable))
                return true;

            return false;
        }

        private void InsertChildCore(ITransferable data)
        {
            if (data == null)
                return;

            if (data is TransferablePhoneBookEntry)
            {
                TransferablePhoneBookEntry entry = (TransferablePhoneBookEntry)data;
                AsyncOperation<PhoneNumberType> _asyncConvert;
                // A phone book entry carries no number type, so the type comes from
                // TransferTools.ChoosePhoneNumberType. The card is only changed in the Completed
                // callback, which means this method can return before the number is written.
                _asyncConvert = TransferTools.ChoosePhoneNumberType();
                _asyncConvert.Completed(() =>
                {
                    PhoneNumberType type = _asyncConvert.GetResult();
                    // The card has only two writable slots here. Mobile, Home and Home2 go to
                    // MobileTelephoneNumber, and every other listed type goes to
                    // BusinessTelephoneNumber, overwriting any value already there. For example,
                    // choosing Fax writes the entry's number into BusinessTelephoneNumber.
                    switch (type)
                    {
                        case PhoneNumberType.Mobile:
                        case PhoneNumberType.Home:
                        case PhoneNumberType.Home2:
                            this.Contact.MobileTelephoneNumber = entry.PhoneNumber;
                            break;
                        case PhoneNumberType.Fax:
                        case PhoneNumberType.Business:
                        case PhoneNumberType.Business2:
                        case PhoneNumberType.Main:
                        case PhoneNumberType.Company:
                        case PhoneNumberType.PrivateFax:
                        case PhoneNumberType.Modem:
                        case PhoneNumberType.Car:
                        case PhoneNumberType.Pager:
                        case PhoneNumberType.Other:
                        case PhoneNumberType.Unknown:
                            this.Contact.BusinessTelephoneNumber = entry.PhoneNumber;
                            break;
                        default:
                            throw new NotImplementedException("case: ");
                    }
                    // An Added card keeps that state; any other state becomes Modified.
                    if (VCardState.GetState(this.Contact) != ItemState.Added) VCardState.SetState(this.Contact, ItemState.Modified);
                });
            }

            // A phone number already carries its type, so it is mapped synchronously with the same
            // rules as above.
            if (data is TransferablePhoneNumber)
            {
                TransferablePhoneNumber number = (TransferablePhoneNumber)data;
                switch (number.NumberType)
                {
                    case PhoneNumberType.Mobile:
                    case PhoneNumberType.Home:
                    case PhoneNumberType.Home2:
                        this.Contact.MobileTelephoneNumber = number.PhoneNumber;
                        break;
                    case PhoneNumberType.Fax:
                    case PhoneNumberType.Business:
                    case PhoneNumberType.Business2:
                    case PhoneNumberType.Main:
                    case PhoneNumberType.Company:
                    case PhoneNumberType.PrivateFax:
                    case PhoneNumberType.Modem:
                    case PhoneNumberType.Car:
                    case PhoneNumberType.Pager:
                    case PhoneNumberType.Other:
                    case PhoneNumberType.Unknown:
                        this.Contact.BusinessTelephoneNumber = number.PhoneNumber;
                        break;
                    default:
                        throw new NotImplementedException("case: ");
                }
                if (VCardState.GetState(this.Contact) != ItemState.Added) VCardState.SetState(this.Contact, ItemState.Modified);
            }
        }
        private bool CanAddChildCore(ITransferable data)
        {
            if (data == null)
                return false;

            if ((data is TransferablePhoneBookEntry) ||
                (data is TransferablePhoneNumber))
                return true;

            return false;
        }

        void _contactPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CreateTitle();
            // Children are rebuilt only if they were already loaded, so a changed number also
            // shows up in the child list.
            if (AreChildrenLoaded) LoadChildren(true);
        }

        private void CreateTitle()
        {
            // The title is taken from a temporary Contact built from only the last and first name,
            // so it follows that type's DisplayName formatting.
            Contact contact = new Contact();

            contact.LastName = _contact.LastName;
            contact.FirstName = _contact.FirstName;
            
            Title = contact.DisplayName;
        }

        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            // Children come in a fixed order: Business, Mobile, Other. Null or empty numbers
            // produce no child, so a card with only a mobile number yields a single Mobile item.
            if (!string.IsNullOrEmpty(this.Contact.BusinessTelephoneNumber))
            {
                yield return new DXPhoneNumberItem(_contact, PhoneNumberType.Business);
            }

            if (!string.IsNullOrEmpty(this.Contact.MobileTelephoneNumber))
            {
                yield return new DXPhoneNumberItem(_contact, PhoneNumberType.Mobile);
            }

            if (!string.IsNullOrEmpty(this.Contact.OtherTelephoneNumber))
            {
                yield return new DXPhoneNumberItem(_contact, PhoneNumberType.Other);
            }
        }
    }
}
