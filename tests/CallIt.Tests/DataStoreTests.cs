using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using zalnomex.CallIt.Shared.Database;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class DataStoreTests
    {
        private static Contact NewContact(string lastName, params string[] numbers)
        {
            var contact = Contact.CreateContact();
            contact.LastName = lastName;
            contact.Categories.Add("Work");
            foreach (var number in numbers)
                contact.PhoneNumbers.Add(new PhoneNumber { Number = number, NumberType = PhoneNumberType.Mobile });
            return contact;
        }

        [Fact]
        public void SavedEntitiesAreFoundByANewServiceAfterRestart()
        {
            using (var store = new TempStore())
            {
                DataService.CreateDataStore();
                using (var service = DataService.Create())
                {
                    var contact = NewContact("Meier", "0301111", "0302222");
                    var book = PhoneBook.CreatePhoneBook();
                    book.Name = "Office";
                    book.PhoneBookEntries.Add(new PhoneBookEntry { Name = "Meier", Number = "0301111", Contact = contact });
                    service.AddEntity(contact);
                    service.AddEntity(book);
                    service.AddEntity(new CallLog { FromNumber = "0301111", Date = new DateTime(2020, 1, 2), Contact = contact });
                    service.SaveChanges();
                }

                Assert.True(File.Exists(DataManager.Current.GetDataStoreLocationAndName()));
                store.Restart();

                using (var service = DataManager.Current.CreateDataService())
                {
                    var contact = service.CreateQuery<Contact>().Include("PhoneNumbers").Single();
                    Assert.Equal("Meier", contact.LastName);
                    Assert.Equal(new[] { "Work" }, contact.Categories);
                    Assert.NotEqual(Guid.Empty, contact.Id);
                    Assert.Equal(new[] { "0301111", "0302222" }, contact.PhoneNumbers.Select(n => n.Number).OrderBy(n => n));
                    Assert.All(service.CreateQuery<PhoneNumber>().ToList(), n => Assert.Same(contact, n.Contact));
                    var entry = service.CreateQuery<PhoneBook>().Single().PhoneBookEntries.Single();
                    Assert.Same(contact, entry.Contact);
                    Assert.Same(contact, service.CreateQuery<CallLog>().Single().Contact);
                }
            }
        }

        [Fact]
        public void DeletingAContactRemovesItsNumbers()
        {
            using (var store = new TempStore())
            {
                using (var service = DataService.Create())
                {
                    service.AddEntity(NewContact("Keep", "111"));
                    service.AddEntity(NewContact("Gone", "222", "333"));
                    service.SaveChanges();
                }

                using (var service = DataService.Create())
                {
                    service.DeleteEntity(service.CreateQuery<Contact>().Single(c => c.LastName == "Gone"));
                    service.SaveChanges();
                }

                store.Restart();
                using (var service = DataService.Create())
                {
                    Assert.Equal("Keep", service.CreateQuery<Contact>().Single().LastName);
                    Assert.Equal("111", service.CreateQuery<PhoneNumber>().Single().Number);
                }
            }
        }

        [Fact]
        public void AStoreFileWrittenBackFromASnapshotIsReadAgain()
        {
            using (new TempStore())
            {
                var file = DataManager.Current.GetDataStoreLocationAndName();
                using (var service = DataService.Create())
                {
                    service.AddEntity(NewContact("Before", "1"));
                    service.SaveChanges();
                }

                byte[] snapshot = File.ReadAllBytes(file);
                using (var service = DataService.Create())
                {
                    service.DeleteEntity(service.CreateQuery<Contact>().Single());
                    service.AddEntity(NewContact("After", "2"));
                    service.SaveChanges();
                }

                File.WriteAllBytes(file, snapshot);
                File.SetLastWriteTimeUtc(file, DateTime.UtcNow.AddSeconds(1));
                using (var service = DataService.Create())
                    Assert.Equal("Before", service.CreateQuery<Contact>().Single().LastName);
            }
        }

        [Fact]
        public void DataChangedNamesTheChangedEntityType()
        {
            using (new TempStore())
            {
                var raised = new List<DataChangedEventArgs>();
                EventHandler<DataChangedEventArgs> handler = (s, e) => raised.Add(e);
                DataService.DataChanged += handler;
                try
                {
                    using (var service = DataService.Create())
                    {
                        service.AddEntity(new CallLog { FromNumber = "123" });
                        service.SaveChanges();
                    }
                }
                finally
                {
                    DataService.DataChanged -= handler;
                }

                var change = Assert.Single(raised);
                Assert.Equal("CallLog", change.EntityType);
                Assert.Equal(ChangeType.Inserted, change.ChangeType);
            }
        }

        [Fact]
        public void AStoreFromANewerVersionIsRefused()
        {
            using (var store = new TempStore())
            {
                Directory.CreateDirectory(store.Folder);
                File.WriteAllText(DataManager.Current.GetDataStoreLocationAndName(),
                    "<DataStoreFile><Version>" + (DataService.DatabaseVersion + 1) + "</Version></DataStoreFile>");
                var error = Assert.Throws<DatabaseVersionToNewException>(() => DataService.CreateDataStore());
                Assert.Same(error, DataService.DatabaseVersionError);
                Assert.Equal((DataService.DatabaseVersion + 1).ToString(), error.GetNewVersionString());
            }
        }
    }
}
