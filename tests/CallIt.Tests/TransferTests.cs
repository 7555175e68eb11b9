using System.Linq;
using Xunit;
using zalnomex.CallIt.Frontend.ViewModels.ContactTransfer;
using zalnomex.CallIt.Shared.Database;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class TransferTests
    {
        [Fact]
        public void ANumberOfALocalContactPutIntoAPcPhoneBookIsSaved()
        {
            using (var store = new TempStore())
            {
                using (var service = DataService.Create())
                {
                    var contact = Contact.CreateContact();
                    contact.LastName = "Meier";
                    contact.Source = ContactSource.Manual;
                    contact.PhoneNumbers.Add(PhoneNumber.CreatePhoneNumber("0301111", PhoneNumberType.Mobile));
                    var book = PhoneBook.CreatePhoneBook();
                    book.Name = "Office";
                    service.AddEntity(contact);
                    service.AddEntity(book);
                    service.SaveChanges();
                }

                DatabaseTransferContext.Reset();
                var context = DatabaseTransferContext.Current;
                var number = TransferTools.CreateTransferableContact(context.Contacts.Single()).PhoneNumbers.Single();
                context.PhoneBooks.Single().PhoneBookEntries.Add(new PhoneBookEntry { Name = "Meier", Number = number.PhoneNumber, ItemState = ItemState.Added });
                Assert.True(context.HasChanges);

                context.SaveChanges();

                Assert.False(context.HasChanges);
                store.Restart();
                using (var service = DataService.Create())
                    Assert.Equal("0301111", service.CreateQuery<PhoneBook>().Single().PhoneBookEntries.Single().Number);
            }
        }
    
        [Fact]
        public void ALocalNumberCopiedIntoAPcPhoneBookIsSavedThroughTheViewModel()
        {
            using (var store = new TempStore())
            {
                using (var service = DataService.Create())
                {
                    var contact = Contact.CreateContact();
                    contact.FirstName = "Eva";
                    contact.LastName = "Kurz";
                    contact.PhoneNumbers.Add(PhoneNumber.CreatePhoneNumber("0302222", PhoneNumberType.Home));
                    var book = PhoneBook.CreatePhoneBook();
                    book.Name = "Home";
                    service.AddEntity(contact);
                    service.AddEntity(book);
                    service.SaveChanges();
                }

                var model = new ContactTransferViewModel();
                var context = ContactStorages.Phone;
                model.SelectedSourceItems = new[] { new CallItPhoneNumberItem(context.Contacts.Single().PhoneNumbers.Single()) };
                model.SelectedDestinationItem = new PcPhoneBookItem(context.PhoneBooks.Single());
                Assert.True(model.CopyItems().Wait(10000));
                Assert.True(model.CanSaveChanges());

                model.SaveChanges();

                for (int i = 0; i < 100 && model.CanSaveChanges(); i++) System.Threading.Thread.Sleep(100);
                store.Restart();
                using (var service = DataService.Create())
                    Assert.Equal("0302222", service.CreateQuery<PhoneBook>().Single().PhoneBookEntries.Single().Number);
            }
        }
    }
}
