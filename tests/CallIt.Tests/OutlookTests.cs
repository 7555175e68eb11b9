using System.Linq;
using Xunit;
using zalnomex.CallIt.Frontend.Outlook;
using zalnomex.CallIt.Shared.Database;
using Outlook = Microsoft.Office.Interop.Outlook;
using Transfer = zalnomex.CallIt.Frontend.ViewModels.ContactTransfer;

namespace CallIt.Tests
{
    public class OutlookTests
    {
        /// <summary>A new Outlook that the client finds; its contacts folder.</summary>
        internal static OutlookFolder ContactsFolder()
        {
            var outlook = new Outlook.Application();
            OutlookManager.FindApplication = () => outlook;
            var root = OutlookManager.Current.LoadFolderItems().Single();
            return OutlookManager.Current.LoadFolderItems(root).Single(f => f.DefaultItemType == Outlook.OlItemType.olContactItem);
        }

        [Fact]
        public void AnAddedContactIsFoundAgain()
        {
            var folder = ContactsFolder();
            var added = new OutlookContactItem { Folder = folder, FirstName = "Anna", LastName = "Meier", BusinessTelephoneNumber = "0301111" };
            added.Categories.Add("Work");

            OutlookManager.Current.AddContact(added);

            var found = OutlookManager.Current.LoadContacts(folder).Single();
            Assert.Equal(added.EntryId, found.EntryId);
            Assert.Equal("0301111", found.BusinessTelephoneNumber);
            Assert.Equal(new[] { "Work" }, found.Categories);
            Assert.Null(found.BirthDay);
        }

        [Fact]
        public void AContactIsFoundByItsStoreAndEntryId()
        {
            var folder = ContactsFolder();
            var added = new OutlookContactItem { Folder = folder, LastName = "Schulz" };
            OutlookManager.Current.AddContact(added);

            var item = OutlookManager.Current.GetContactItem(Transfer.TransferTools.CreateContact(Transfer.TransferTools.CreateTransferableContact(added)));

            Assert.Equal("Schulz", item.LastName);
        }

        [Fact]
        public void EachNumberTypeWrittenToOutlookIsReadBackWithItsType()
        {
            var folder = ContactsFolder();
            var types = new[] { PhoneNumberType.Business, PhoneNumberType.Business2, PhoneNumberType.Home, PhoneNumberType.Home2, PhoneNumberType.Mobile,
                PhoneNumberType.Main, PhoneNumberType.Company, PhoneNumberType.Fax, PhoneNumberType.PrivateFax, PhoneNumberType.Other };
            var added = new OutlookContactItem { Folder = folder, LastName = "Numbers" };
            foreach (var type in types)
                Transfer.OutlookTransferContext.Current.SetContactPhoneNumber(added, type, type.ToString());
            OutlookManager.Current.AddContact(added);

            var read = Transfer.TransferTools.CreateTransferableContact(OutlookManager.Current.LoadContacts(folder).Single()).PhoneNumbers;
            Assert.Equal(types.Select(t => t + ":" + t), read.Select(n => n.NumberType + ":" + n.PhoneNumber));
        }
    }
}
