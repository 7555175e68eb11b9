using System.Linq;
using Xunit;
using zalnomex.CallIt.Frontend.ViewModels.ContactTransfer;
using zalnomex.CallIt.Configuration;
using DependencyResolver = zalnomex.CallIt.Shared.DependencyResolver;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Frontend.Outlook;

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
                var book = PhoneBook.CreatePhoneBook();
                book.Name = "Office";
                TempStore.Add(TempStore.NewContact("Meier", "0301111"), book);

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
        public void TwoPhoneBookEntriesOfOneNameCopiedToTheLocalContactsMakeOneSavedContact()
        {
            using (var store = new TempStore())
            {
                // A stored contact of that name takes the numbers, although no contact has been read yet.
                var stored = TempStore.NewContact("Meyer", "0305550", PhoneNumberType.Business);
                stored.FirstName = "Anna";
                TempStore.Add(stored);
                DatabaseTransferContext.Reset();
                var model = new ContactTransferViewModel();
                ProxyManager.Phone.AddChild(new PhoneBookEntryItem(new PhoneBookEntry { Name = "Anna,Meyer", Number = "0305551" }));
                ProxyManager.Phone.AddChild(new PhoneBookEntryItem(new PhoneBookEntry { Name = "Anna,Meyer", Number = "0305552" }));

                ContactStorages.Phone.SaveChanges();

                store.Restart();
                using (var service = DataService.Create())
                    Assert.Equal("0305552", service.CreateQuery<Contact>().Single(c => c.LastName == "Meyer").PhoneNumbers.Single().Number);
            }
        }

        [Fact]
        public void TheNoCategoryNodeListsOnlyContactsWithoutACategory()
        {
            var plain = Contact.CreateContact();
            var filed = Contact.CreateContact();
            filed.Categories.Add("Work");
            Assert.True(TransferTools.IsContactInCategory(plain, null));
            Assert.False(TransferTools.IsContactInCategory(filed, null));
        }

        [Fact]
        public void AnOutlookContactPutIntoTheLocalContactsIsSaved()
        {
            using (var store = new TempStore())
            {
                var folder = OutlookTests.ContactsFolder();
                var settings = ConfigurationManager.Current.GetSetting<OutlookSettings>();
                var detection = settings.OutlookDetectionType;
                settings.OutlookDetectionType = OutlookDetectionType.ForceAvailable;
                OutlookManager.Current.Initialize();
                try
                {
                    var contact = new zalnomex.CallIt.Frontend.Outlook.OutlookContactItem { Folder = folder, FirstName = "Olga", LastName = "Lang", MobileTelephoneNumber = "0304444" };
                    contact.Categories.Add("Work");
                    OutlookManager.Current.AddContact(contact);

                    // The tree's loading needs WPF, so the category item is made as the folder item makes it.
                    var model = new ContactTransferViewModel();
                    Assert.NotNull(ProxyManager.Outlook);
                    var source = new OutlookFolderCategoryItem(folder, "Work");
                    Assert.True(ProxyManager.Phone.CanAddChild(source));
                    ProxyManager.Phone.AddChild(source);
                    Assert.True(model.CanSaveChanges());

                    ContactStorages.Phone.SaveChanges();

                    Assert.False(model.CanSaveChanges());
                    store.Restart();
                    using (var service = DataService.Create())
                        Assert.Equal("0304444", service.CreateQuery<Contact>().Single(c => c.LastName == "Lang").PhoneNumbers.Single().Number);
                }
                finally
                {
                    settings.OutlookDetectionType = detection;
                    OutlookManager.Current.Initialize();
                }
            }
        }

        [Fact]
        public void AHandEnteredContactIsNotOverwrittenByACopyOfAnother()
        {
            using (new TempStore())
            {
                using (var service = DataService.Create())
                {
                    foreach (var name in new[] { "Anna", "Bernd" })
                    {
                        var contact = Contact.CreateContact();
                        contact.FirstName = name;
                        contact.Source = ContactSource.Manual;
                        service.AddEntity(contact);
                    }
                    service.SaveChanges();
                }

                var model = new ContactTransferViewModel();
                var bernd = new CallItContactItem(ContactStorages.Phone.Contacts.Single(c => c.FirstName == "Bernd"));
                new CallItCategoryItem("Friends").AddChild(bernd);

                Assert.Empty(ContactStorages.Phone.Contacts.Single(c => c.FirstName == "Anna").Categories);
                Assert.Equal(new[] { "Friends" }, ContactStorages.Phone.Contacts.Single(c => c.FirstName == "Bernd").Categories);
            }
        }

        [Fact]
        public void ABusinessNumberAndAPhoneBookEntrysNumberAreCopiedToTheHandsetSavedThereADevicePhoneBookAndOutlook()
        {
            using (new TempStore())
            {
                TempStore.Add(TempStore.NewContact("Berg", "0306001", PhoneNumberType.Business));
                var core = new zalnomex.CallIt.Device.Manager.PhoneManager();
                core.Initialize();
                DependencyResolver.AddDependency(core);
                var connection = Configuration.DeviceConnectionType;
                Configuration.DeviceConnectionType = DeviceConnectionType.Local;
                var folder = OutlookTests.ContactsFolder();
                var settings = ConfigurationManager.Current.GetSetting<OutlookSettings>();
                var detection = settings.OutlookDetectionType;
                settings.OutlookDetectionType = OutlookDetectionType.ForceAvailable;
                OutlookManager.Current.Initialize();
                try
                {
                    var model = new ContactTransferViewModel();
                    ProxyManager.Phone.AddChild(new PhoneBookEntryItem(new PhoneBookEntry { Name = "Tom,Tal", Number = "0306002" }));
                    var device = DeviceTransferContext.Current.GetPhoneBookDevices().First();
                    OutlookTransferContext.Current.GetContacts(folder);

                    ProxyManager.Device.AddChild(ProxyManager.Phone);
                    new DevicePhoneBookItem(device).AddChild(ProxyManager.Phone);
                    new OutlookFolderItem(folder).AddChild(ProxyManager.Phone);

                    var numbers = new[] { "0306001", "0306002" };
                    Assert.True(model.CanSaveChanges());
                    ContactStorages.Plugin.SaveChanges();
                    using (var scope = core.CreateDXObexSessionScope())
                        Assert.Equal(numbers, scope.GetVCards().Select(v => v.BusinessTelephoneNumber).OrderBy(n => n));
                    Assert.Equal(numbers, DeviceTransferContext.Current.GetPhoneBookEntries(device).Select(e => e.Number).OrderBy(n => n));
                    Assert.Equal(numbers, OutlookTransferContext.Current.GetContacts(folder).Select(c => c.BusinessTelephoneNumber).OrderBy(n => n));
                }
                finally
                {
                    settings.OutlookDetectionType = detection;
                    OutlookManager.Current.Initialize();
                    Configuration.DeviceConnectionType = connection;
                    DependencyResolver.Release<zalnomex.CallIt.Device.Manager.PhoneManager>();
                }
            }
        }

        [Fact]
        public void AContactAndThenAnEntryWithItsNumberPutOnTheHandsetMakeOneCard()
        {
            using (new TempStore())
            {
                TempStore.Add(TempStore.NewContact("Berg", "030 6001", PhoneNumberType.Business));
                var core = new zalnomex.CallIt.Device.Manager.PhoneManager();
                core.Initialize();
                DependencyResolver.AddDependency(core);
                var connection = Configuration.DeviceConnectionType;
                Configuration.DeviceConnectionType = DeviceConnectionType.Local;
                try
                {
                    var model = new ContactTransferViewModel();
                    ProxyManager.Device.AddChild(new CallItContactItem(DatabaseTransferContext.Current.Contacts.Single()));
                    ProxyManager.Device.AddChild(new PhoneBookEntryItem(new PhoneBookEntry { Name = "Berg", Number = "030 6001" }));

                    Assert.Equal("0306001", Assert.Single(ContactStorages.Plugin.GetContacts()).BusinessTelephoneNumber);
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
