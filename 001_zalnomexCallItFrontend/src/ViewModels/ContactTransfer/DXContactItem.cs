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
        private readonly VCard _contact;
        public DXContactItem(VCard contact)
        {
            _contact = contact;
            _contact.PropertyChanged += _contactPropertyChanged;
            CreateTitle();
            LoadWebservicePhonebooks(false);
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
                return VCardState.GetState(_contact);
            }
        }

        public override ITransferable Transferable
        {
            get
            {
                if (VCardState.GetState(_contact) != ItemState.Deleted)
                    return VCardTransferAdapter.CreateTransferable(_contact);

                return null;
            }
        }

        public override void AddChild(TransferItem child)
        {
            ITransferable data = WebserviceFactory.GetTransferable(child);
            InsertChildCore(data);
        }

        public override bool CanAddChild(TransferItem child)
        {
            if ((!Children.Contains(child)) &&
                 CanAddChildCore(WebserviceFactory.GetTransferable(child)))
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
                _asyncConvert = new AsyncOperation<PhoneNumberType>();
                _asyncConvert.Completed(() =>
                {
                    PhoneNumberType type = _asyncConvert.GetResult();
                    switch (type)
                    {
                        case PhoneNumberType.Mobile:
                        case PhoneNumberType.Private:
                            this.Contact.PrivatePhone = entry.PhoneBookEntry;
                            break;
                        case PhoneNumberType.BusinessFax:
                        case PhoneNumberType.Business:
                        case PhoneNumberType.PrivateFax:
                        case PhoneNumberType.Modem:
                        case PhoneNumberType.Car:
                        case PhoneNumberType.Pager:
                        case PhoneNumberType.Other:
                        case PhoneNumberType.Unknown:
                            this.Contact.BusinessPhone = entry.PhoneBookEntry;
                            break;
                        case PhoneNumberType.Work:
                            this.Contact.WorkPhone = entry.PhoneBookEntry;
                            break;
                        default:
                            throw new NotImplementedException("case: ");
                    }
                    VCardState.SetState(this.Contact, ItemState.Modified);
                });
            }

            if (data is TransferablePhoneNumber)
            {
                TransferablePhoneNumber number = (TransferablePhoneNumber)data;
                switch (number.GetPhoneNumberType())
                {
                    case PhoneNumberType.Mobile:
                    case PhoneNumberType.Private:
                        this.Contact.PrivatePhone = number.PhoneNumber;
                        break;
                    case PhoneNumberType.BusinessFax:
                    case PhoneNumberType.Business:
                    case PhoneNumberType.PrivateFax:
                    case PhoneNumberType.Modem:
                    case PhoneNumberType.Car:
                    case PhoneNumberType.Pager:
                    case PhoneNumberType.Other:
                    case PhoneNumberType.Unknown:
                        this.Contact.BusinessPhone = number.PhoneNumber;
                        break;
                    case PhoneNumberType.Work:
                        this.Contact.WorkPhone = number.PhoneNumber;
                        break;
                    default:
                        throw new NotImplementedException("case: ");
                }
                VCardState.SetState(this.Contact, ItemState.Modified);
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
            LoadWebservicePhonebooks(true);
            this.OnDataModified("Title");
        }

        private void CreateTitle()
        {
            ModelServices services = Services;
            
            Contact contact = DXContext.CreateContact();

            contact.LastName = _contact.LastName;
            contact.FirstName = _contact.FirstName;
            
            Title = services.GetValue<string>(contact);
        }

        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            if (!string.IsNullOrEmpty(this.Contact.BusinessPhone))
            {
                yield return new WebservicePhonebookTransferItem(_contact, PhoneNumberType.Business);
            }

            if (!string.IsNullOrEmpty(this.Contact.PrivatePhone))
            {
                yield return new WebservicePhonebookTransferItem(_contact, PhoneNumberType.Private);
            }

            if (!string.IsNullOrEmpty(this.Contact.WorkPhone))
            {
                yield return new WebservicePhonebookTransferItem(_contact, PhoneNumberType.Work);
            }
        }
    }
}
