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
        public void BackupFileOfAFilledStoreHoldsItsDataAndSettings()
        {
            string file = WriteBackupOfFilledStore();
            var backup = (Backup)XmlTools.ParseFromXaml(XmlTools.RemoveIllegalXmlCharacters(File.ReadAllText(file)));
            File.Delete(file);

            var contact = zalnomex.CallIt.Frontend.Backup.Contact.ToContact(backup.Contacts.Single());
            Assert.Equal("Meier", contact.LastName);
            Assert.Equal(new[] { "Work" }, contact.Categories);
            Assert.Equal(PhoneNumberType.Mobile, contact.PhoneNumbers.Single().NumberType);
            Assert.Equal("Meier", backup.PhoneBooks.Single().PhoneBookEntries.Single().Name);
            var callLog = zalnomex.CallIt.Frontend.Backup.CallLog.ToCallLog(backup.CallLogs.Single());
            Assert.Equal(CallDirection.Outgoing, callLog.Direction);
            Assert.Equal(42, callLog.Duration);
            Assert.Equal(3, backup.SpeedCallPhoneNumbers.Single().Order);
            Assert.False(((UpdateSettings)backup.Configurations[typeof(UpdateSettings).FullName]).CheckForUpdatesOnStart);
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
