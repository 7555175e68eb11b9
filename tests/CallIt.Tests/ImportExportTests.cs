using System.IO;
using System.Linq;
using Xunit;
using zalnomex.CallIt.Frontend.ViewModels.ImportExport;
using zalnomex.CallIt.Shared.Database;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class ImportExportTests
    {
        private static void Run(Mode mode, string file)
        {
            var model = new ImportExportViewModel { Mode = mode, FileName = file };
            model.Initialize();
            model.Next();
            model.Start();
            Assert.Equal("CompletedState", model.ActiveStep);
        }

        [Fact]
        public void ASmallCsvFileIsImportedAsContacts()
        {
            using (var store = new TempStore())
            {
                string file = Path.Combine(Path.GetTempPath(), store.Folder.GetHashCode() + ".csv");
                File.WriteAllText(file, "Last name;First name;Phone (mobile);Comment\r\n\"Meier\";Anna;0171 1234;x\r\n");

                Run(Mode.ImportContacts, file);

                using (var service = DataService.Create())
                {
                    var contact = service.CreateQuery<Contact>().Single();
                    Assert.Equal("Meier", contact.LastName);
                    Assert.Equal("Anna", contact.FirstName);
                    Assert.Equal(ContactSource.Import, contact.Source);
                    Assert.Equal(PhoneNumberType.Mobile, contact.PhoneNumbers.Single().NumberType);
                    Assert.Equal("0171 1234", contact.PhoneNumbers.Single().Number);
                }
                File.Delete(file);
            }
        }

        [Fact]
        public void ContactsExportedAsVCardsImportIntoAnEmptyStore()
        {
            string file = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".vcf");
            using (new TempStore())
            {
                var contact = TempStore.NewContact("Schulz", "0301111", PhoneNumberType.Home);
                contact.CompanyName = "ACME";
                TempStore.Add(contact);
                Run(Mode.ExportContacts, file);
            }
            using (new TempStore())
            {
                Run(Mode.ImportContacts, file);
                using (var service = DataService.Create())
                {
                    var contact = service.CreateQuery<Contact>().Single();
                    Assert.Equal("Schulz", contact.LastName);
                    Assert.Equal("ACME", contact.CompanyName);
                    Assert.Equal(PhoneNumberType.Home, contact.PhoneNumbers.Single().NumberType);
                }
            }
            File.Delete(file);
        }
    }
}
