/*
 * Wraps one database phone number as a node in the contact transfer tree. Its Title is rebuilt
 * from the number's type and digits whenever the number raises PropertyChanged. Its children are
 * the phone book entries, taken from every phone book of the current transfer context, whose
 * PhoneNumberId equals this number's Id.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using zalnomex.CallIt.Frontend.Components.Converters;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class CallItPhoneNumberItem : TransferItem
    {
        private readonly PhoneNumber m_phoneNumber;

        public CallItPhoneNumberItem(PhoneNumber phoneNumber)
        {
            m_phoneNumber = phoneNumber;
            // The subscription lasts as long as the number lives, so later edits keep Title and
            // Content current.
            m_phoneNumber.PropertyChanged += OnPhoneNumberPropertyChanged;

            UpdateTitle();
        }

        public override bool CanLoadChildren
        {
            // Children are offered only once the number has a non-empty Id, which LoadChildrenCore
            // matches against.
            get { return PhoneNumber.Id != System.Guid.Empty; }
        }

        public override ItemState ItemState
        {
            get { return m_phoneNumber.ItemState; }
        }

        public PhoneNumber PhoneNumber
        {
            get { return m_phoneNumber; }
        }

        public override ITransferable Transferable
        {
            get
            {
                // Removed numbers offer nothing to transfer, so callers get null.
                return m_phoneNumber.ItemState != ItemState.Removed
                    ? TransferTools.CreateTransferablePhoneNumber(TransferTools.CreateTransferableContact(m_phoneNumber.Contact), m_phoneNumber)
                    : null;
            }
        }

        private void OnPhoneNumberPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            UpdateTitle();
            // Content is raised as well, so bindings that show the item refresh along with Title.
            OnPropertyChanged("Content");
        }

        private void UpdateTitle()
        {
            // The translated type name comes first and the raw digits follow in brackets, e.g.
            // "<translated type> (0123)".
            Title = string.Format("{0} ({1})", EnumTranslationConverter.Convert(m_phoneNumber.NumberType), m_phoneNumber.Number);
        }

        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            // The entries of all phone books are flattened and filtered by Id; the query is
            // deferred, so it runs only when enumerated.
            return from entry in DatabaseTransferContext.Current.PhoneBooks.SelectMany(book => book.PhoneBookEntries)
                   where entry.PhoneNumberId == m_phoneNumber.Id
                   select new PhoneBookEntryItem(entry);
        }
    }
}
