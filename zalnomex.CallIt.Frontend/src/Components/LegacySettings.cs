using System;
using System.Globalization;
using System.Linq;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    /// Single values kept under their own name in the data store's settings, beside the
    /// configuration; a missing value reads as the type's default.
    /// </summary>
    public class LegacySettings
    {
        private static readonly LegacySettings current = new LegacySettings();

        public static LegacySettings Current
        {
            get { return current; }
        }

        public T Value<T>(string name)
        {
            using (DataService dataService = DataService.Create())
            {
                Setting setting = dataService.CreateQuery<Setting>().FirstOrDefault(s => s.Name == name);
                return setting == null || setting.Value == null ? default(T) : (T)Convert.ChangeType(setting.Value, typeof(T), CultureInfo.InvariantCulture);
            }
        }
    }
}
