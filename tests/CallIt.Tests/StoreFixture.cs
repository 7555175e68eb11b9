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
