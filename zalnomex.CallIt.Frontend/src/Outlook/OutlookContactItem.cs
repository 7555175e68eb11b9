using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Outlook
{
    /// <summary>
    /// A copy of an Outlook contact's fields, kept apart from the COM object.
    /// </summary>
    public class OutlookContactItem : INotifyPropertyChanged
    {
        private static readonly DateTime NoDate = new DateTime(4501, 1, 1);

        public OutlookContactItem()
        {
            Categories = new List<string>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public OutlookFolder Folder { get; set; }

        public string EntryId { get; set; }

        public string StoreId
        {
            get { return Folder == null ? null : Folder.StoreId; }
        }

        public ItemState ItemState { get; set; }

        public string FileAs { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string HomeAddressStreet { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string BusinessAddressCity { get; set; }
        public string HomeAddressCity { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string HomeFaxNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string ISDNNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string OtherFaxNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string PagerNumber { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string TelexNumber { get; set; }
        public string TTYTDDTelephoneNumber { get; set; }
        public string Email1Address { get; set; }
        public string Email2Address { get; set; }
        public string Email3Address { get; set; }
        public DateTime? BirthDay { get; set; }

        public List<string> Categories { get; private set; }

        public string CategoriesString
        {
            get { return string.Join(", ", Categories); }
            set
            {
                Categories = (value ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToList();
                OnPropertyChanged("Categories");
            }
        }

        public DateTime OutlooCompatibleBirthday
        {
            get { return BirthDay ?? NoDate; }
            set { BirthDay = value.Year >= NoDate.Year ? (DateTime?)null : value; }
        }

        public static OutlookContactItem FromContactItem(OutlookFolder folder, Microsoft.Office.Interop.Outlook.ContactItem item)
        {
            OutlookContactItem contact = new OutlookContactItem
            {
                Folder = folder,
                EntryId = item.EntryID,
                FileAs = item.FileAs,
                Title = item.Title,
                FirstName = item.FirstName,
                LastName = item.LastName,
                CompanyName = item.CompanyName,
                BusinessAddressStreet = item.BusinessAddressStreet,
                HomeAddressStreet = item.HomeAddressStreet,
                BusinessAddressPostalCode = item.BusinessAddressPostalCode,
                HomeAddressPostalCode = item.HomeAddressPostalCode,
                BusinessAddressCity = item.BusinessAddressCity,
                HomeAddressCity = item.HomeAddressCity,
                AssistantTelephoneNumber = item.AssistantTelephoneNumber,
                Business2TelephoneNumber = item.Business2TelephoneNumber,
                BusinessFaxNumber = item.BusinessFaxNumber,
                BusinessTelephoneNumber = item.BusinessTelephoneNumber,
                CallbackTelephoneNumber = item.CallbackTelephoneNumber,
                CarTelephoneNumber = item.CarTelephoneNumber,
                CompanyMainTelephoneNumber = item.CompanyMainTelephoneNumber,
                Home2TelephoneNumber = item.Home2TelephoneNumber,
                HomeFaxNumber = item.HomeFaxNumber,
                HomeTelephoneNumber = item.HomeTelephoneNumber,
                ISDNNumber = item.ISDNNumber,
                MobileTelephoneNumber = item.MobileTelephoneNumber,
                OtherFaxNumber = item.OtherFaxNumber,
                OtherTelephoneNumber = item.OtherTelephoneNumber,
                PagerNumber = item.PagerNumber,
                PrimaryTelephoneNumber = item.PrimaryTelephoneNumber,
                RadioTelephoneNumber = item.RadioTelephoneNumber,
                TelexNumber = item.TelexNumber,
                TTYTDDTelephoneNumber = item.TTYTDDTelephoneNumber,
                Email1Address = item.Email1Address,
                Email2Address = item.Email2Address,
                Email3Address = item.Email3Address,
                CategoriesString = item.Categories,
                OutlooCompatibleBirthday = item.Birthday
            };
            return contact;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
