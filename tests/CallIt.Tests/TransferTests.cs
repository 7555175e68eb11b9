using System.Linq;
using Xunit;
using zalnomex.CallIt.Frontend.ViewModels.ContactTransfer;
using zalnomex.CallIt.Configuration;
using DependencyResolver = zalnomex.CallIt.Shared.DependencyResolver;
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
        public void ALocalNumberPutIntoAPcPhoneBookIsSavedThroughTheViewModelsStorage()
        {
            using (var store = new TempStore())
            {
                using (var service = DataService.Create())
                {
                    var contact = Contact.CreateContact();
                    contact.FirstName = "Eva";
                    contact.LastName = "Kurz";
                    contact.Source = ContactSource.Manual;
                    contact.PhoneNumbers.Add(PhoneNumber.CreatePhoneNumber("0302222", PhoneNumberType.Home));
                    var book = PhoneBook.CreatePhoneBook();
                    book.Name = "Home";
                    service.AddEntity(contact);
                    service.AddEntity(book);
                    service.SaveChanges();
                }

                // The view model opens fresh storages; copying through the tree items and its save command need WPF.
                var model = new ContactTransferViewModel();
                var context = ContactStorages.Phone;
                Assert.False(model.CanSaveChanges());
                var number = TransferTools.CreateTransferableContact(context.Contacts.Single()).PhoneNumbers.Single();
                context.PhoneBooks.Single().PhoneBookEntries.Add(new PhoneBookEntry { Name = TransferTools.GetPhoneBookEntryName(number), Number = number.PhoneNumber, ItemState = ItemState.Added });
                Assert.True(model.CanSaveChanges());

                context.SaveChanges();

                Assert.False(model.CanSaveChanges());
                store.Restart();
                using (var service = DataService.Create())
                    Assert.Equal("0302222", service.CreateQuery<PhoneBook>().Single().PhoneBookEntries.Single().Number);
            }
        }

        [Fact]
        public void ALocalContactCopiedToTheHandsetIsSavedAsAVCard()
        {
            using (new TempStore())
            {
                using (var service = DataService.Create())
                {
                    var contact = Contact.CreateContact();
                    contact.FirstName = "Ida";
                    contact.LastName = "Handset";
                    contact.Source = ContactSource.Manual;
                    contact.PhoneNumbers.Add(PhoneNumber.CreatePhoneNumber("0303333", PhoneNumberType.Mobile));
                    service.AddEntity(contact);
                    service.SaveChanges();
                }
                var core = new zalnomex.CallIt.Device.Manager.PhoneManager();
                core.Initialize();
                DependencyResolver.AddDependency(core);
                var connection = Configuration.DeviceConnectionType;
                Configuration.DeviceConnectionType = DeviceConnectionType.Local;
                try
                {
                    var model = new ContactTransferViewModel();
                    var source = new CallItContactItem(ContactStorages.Phone.Contacts.Single());
                    Assert.True(ProxyManager.Device.CanAddChild(source));
                    ProxyManager.Device.AddChild(source);
                    Assert.True(model.CanSaveChanges());

                    ContactStorages.Plugin.SaveChanges();

                    Assert.False(model.CanSaveChanges());
                    using (var scope = core.CreateDXObexSessionScope())
                        Assert.Contains(scope.GetVCards(), v => v.LastName == "Handset" && v.MobileTelephoneNumber == "0303333");
                }
                finally
                {
                    Configuration.DeviceConnectionType = connection;
                    DependencyResolver.Release<zalnomex.CallIt.Device.Manager.PhoneManager>();
                }
            }
        }
    }
}
