using System;
using System.IO;
using System.Linq;
using Xunit;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Backup;
using zalnomex.CallIt.Shared.Database;
using Db = zalnomex.CallIt.Shared.Database;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class BackupTests
    {
        private static string WriteBackupOfFilledStore()
        {
            string file = Path.Combine(Path.GetTempPath(), "callit-backup-" + Guid.NewGuid().ToString("N") + ".xml");
            using (new TempStore())
            using (var service = DataService.Create())
            {
                var contact = Db.Contact.CreateContact();
                contact.LastName = "Meier";
                contact.Categories.Add("Work");
                contact.PhoneNumbers.Add(Db.PhoneNumber.CreatePhoneNumber("0301111", PhoneNumberType.Mobile));
                var book = Db.PhoneBook.CreatePhoneBook();
                book.Name = "Office";
                book.PhoneBookEntries.Add(new Db.PhoneBookEntry { Name = "Meier", Number = "0301111" });
                service.AddEntity(contact);
                service.AddEntity(book);
                service.AddEntity(new Db.CallLog { FromNumber = "0301111", Direction = CallDirection.Outgoing, Date = new DateTime(2020, 1, 2), Duration = 42 });
                service.AddEntity(new Db.SpeedCallPhoneNumber { Order = 3, Number = "0302222", Name = "Boss" });
                service.SaveChanges();
                Configuration.Current.GetSetting<UpdateSettings>().CheckForUpdatesOnStart = false;
                Configuration.Current.GetSetting<ContactCrawlerSettings>();
                BackupManager.Current.CreateBackupFile(file);
                Configuration.Current.GetSetting<UpdateSettings>().CheckForUpdatesOnStart = true;
            }
            return file;
        }

        [Fact]
        public void BackupOfAFilledStoreRestoresIntoAnEmptyOne()
        {
            string file = WriteBackupOfFilledStore();
            using (new TempStore())
            {
                DataService.CreateDataStore();
                BackupManager.Current.RestoreBackupFile(file);
                using (var service = DataService.Create())
                {
                    var contact = service.CreateQuery<Db.Contact>().Single();
                    Assert.Equal("Meier", contact.LastName);
                    Assert.Equal(new[] { "Work" }, contact.Categories);
                    Assert.Equal("0301111", contact.PhoneNumbers.Single().Number);
                    Assert.Equal("Meier", service.CreateQuery<Db.PhoneBook>().Single().PhoneBookEntries.Single().Name);
                    var callLog = service.CreateQuery<Db.CallLog>().Single();
                    Assert.Equal(CallDirection.Outgoing, callLog.Direction);
                    Assert.Equal(42, callLog.Duration);
                    Assert.Equal(3, service.CreateQuery<Db.SpeedCallPhoneNumber>().Single().Order);
                    Assert.False(Configuration.Current.GetSetting<UpdateSettings>().CheckForUpdatesOnStart);
                }
            }
            File.Delete(file);
        }

        [Fact]
        public void UpdaterTakesABackupOfAnOlderVersionNewerThanItsSteps()
        {
            string file = WriteBackupOfFilledStore();
            string text = File.ReadAllText(file);
            File.Delete(file);

            string updated = BackupUpdater.UpdateBackup(text, new Version(2014, 0, 0, 45000));

            Assert.Equal(text, updated);
            Assert.Equal("Meier", ((Backup)XmlTools.ParseFromXaml(updated)).Contacts.Single().LastName);
        }
    }
}
