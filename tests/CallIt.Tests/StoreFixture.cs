using System;
using System.IO;
using Xunit;
using zalnomex.CallIt.Shared.Database;

namespace CallIt.Tests
{
    [CollectionDefinition("DataStore", DisableParallelization = true)]
    public class DataStoreCollection
    {
    }

    /// <summary>Points the data store at a fresh folder for one test.</summary>
    public sealed class TempStore : IDisposable
    {
        public TempStore()
        {
            Folder = Path.Combine(Path.GetTempPath(), "callit-tests-" + Guid.NewGuid().ToString("N"));
            DataManager.DataDirectory = Folder;
            DataService.CloseDataStore();
        }

        public string Folder { get; }

        /// <summary>Stores the entities in one save.</summary>
        public static void Add(params Entity[] entities)
        {
            using (var service = DataService.Create())
            {
                foreach (var entity in entities)
                    service.AddEntity(entity);
                service.SaveChanges();
            }
        }

        /// <summary>A contact entered by hand, with one number.</summary>
        public static Contact NewContact(string lastName, string number, PhoneNumberType type = PhoneNumberType.Mobile)
        {
            var contact = Contact.CreateContact();
            contact.LastName = lastName;
            contact.Source = ContactSource.Manual;
            contact.PhoneNumbers.Add(PhoneNumber.CreatePhoneNumber(number, type));
            return contact;
        }

        public void Restart()
        {
            DataService.CloseDataStore();
        }

        public void Dispose()
        {
            DataService.CloseDataStore();
            DataManager.DataDirectory = null;
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }
    }
}
