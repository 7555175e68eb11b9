using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Views.Main;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    /// <summary>
    /// Creates or loads one contact for the contact window, with its photo and its call log; Save stores it.
    /// </summary>
    public class EditContactViewModel : ViewModelBase
    {
        private Contact _contact;
        private List<CallLog> _callLogs = new List<CallLog>();
        private byte[] _loadedPhoto;

        public DataService DataService { get; set; }

        public Contact Contact
        {
            get { return _contact; }
            set
            {
                if (value != _contact)
                {
                    _contact = value;
                    OnPropertyChanged("Contact");
                }
            }
        }

        public List<CallLog> CallLogs
        {
            get { return _callLogs; }
            private set
            {
                _callLogs = value;
                OnPropertyChanged("CallLogs");
            }
        }

        public void New()
        {
            CreateContact(null, PhoneNumberType.Business);
        }

        public void CreateContact(string number, PhoneNumberType numberType)
        {
            var contact = Contact.CreateContact();
            contact.Source = ContactSource.Manual;
            if (!string.IsNullOrEmpty(number))
            {
                PhoneNumber.CreatePhoneNumber(number, numberType).Contact = contact;
            }
            Contact = contact;
            LoadCallLogs();
        }

        public void LoadContact(Guid contactId)
        {
            Contact = DataService.CreateQuery<Contact>().First(c => c.Id == contactId);
            _loadedPhoto = Contact.Photo;
            LoadCallLogs();
        }

        public void SetPhoto(Contact contact, byte[] photo)
        {
            contact.Photo = photo;
            OnPropertyChanged("Contact.Photo");
        }

        public void OpenCallLogEntry(CallLog callLog)
        {
            var view = new EditCallLogView();
            view.LoadCallLog(callLog.Id);
            view.ShowDialog();
            LoadCallLogs();
        }

        /// <summary>
        /// Adds a new contact and new numbers to the store (known ones are kept) and writes it.
        /// </summary>
        public void Save()
        {
            DataService.AddEntity(Contact);
            DataService.SaveChanges();
            NotifyView("SaveContact");
        }

        /// <summary>
        /// The loaded contact is the store's own object: its photo is set back so that no later save writes it.
        /// </summary>
        public void Cancel()
        {
            Contact.Photo = _loadedPhoto;
            NotifyView("CancelContact");
        }

        private void LoadCallLogs()
        {
            var numbers = Contact.PhoneNumbers.Select(n => n.Number).ToList();
            CallLogs = DataService.CreateQuery<CallLog>()
                .Where(l => l.Contact == Contact || numbers.Contains(l.Number))
                .OrderByDescending(l => l.Date).ToList();
        }
    }
}
