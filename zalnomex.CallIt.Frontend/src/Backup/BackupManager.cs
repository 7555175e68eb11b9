/*
 * Saves the application's configurations and its contact, phone book, call log and speed call
 * tables into one XAML text file, and restores them from such a file. Creating a backup gathers
 * the settings, loads each entity set with its related rows, maps them to backup types, serializes
 * the result and overwrites the target file. Restoring reads the text, checks its version header
 * against the running assembly, updates and parses it, then checks the application name. Only
 * after those checks does it snapshot the current data store file and configuration in memory,
 * replace settings and entities, and write the snapshot back if anything throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Extensions;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.Tools;

namespace zalnomex.CallIt.Frontend.Backup
{
    public class BackupManager
    {
        #region Singleton
        /// <summary>
        /// Created by the static initializer. With the constructor private, Current is the only
        /// instance, and it holds no state of its own beyond the shared logger.
        /// </summary>
        private static readonly BackupManager _Current = new BackupManager();

        public static BackupManager Current
        {
            get { return _Current; }
        }
        private BackupManager()
        { }
        #endregion

        #region Logger
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        #endregion

        #region Public Methods
        /// <summary>
        /// The target file is deleted only after every query and the serialization have succeeded,
        /// so a failure while reading the data store leaves an existing file at filePath in place.
        /// </summary>
        public void CreateBackupFile(string filePath)
        {
            if (_Logger.IsTraceEnabled) { _Logger.Trace("Creating backup file '{0}'.", filePath); }

            Backup backup = new Backup();

            // Do not change this. This application name is used to identifiy
            // a compatible backup file. It is needs to be consistent even between
            // renames of the application.
            backup.CreatedAt = DateTime.Now;
            backup.Application = "zalnomex.CallIt";
            // RestoreBackupFile compares this stored assembly version with its own and refuses
            // files written by a newer build.
            backup.ApplicationVersion = typeof(Backup).Assembly.GetName().Version.ToString();

            if (_Logger.IsTraceEnabled) { _Logger.Trace("Saving current configurations to the backup."); }
            backup.Configurations = Configuration.Configuration.Current.ReadConfigurations();

            if (_Logger.IsTraceEnabled) { _Logger.Trace("Backup up the DataStore."); }

            // Every query below ends in ToList, so all entities are in memory before the finally
            // block disposes the service, even when a query throws.
            DataService dataService = DataManager.Current.CreateDataService();
            try
            {
                if (_Logger.IsTraceEnabled) { _Logger.Trace("Backing up the contacts."); }
                
                // Include("PhoneNumbers") loads each contact's numbers in the same query, so they
                // are present before the service is disposed and the entities are mapped.
                backup.Contacts.AddRange((from Contact in dataService.CreateQuery<Shared.Database.Contact>().Include("PhoneNumbers")
                                          select Contact).ToList().Select(contact => Contact.FromContact(contact)));
                if (_Logger.IsTraceEnabled) { _Logger.Trace("Backed up {0}.", backup.Contacts.Count); }

                if (_Logger.IsTraceEnabled) { _Logger.Trace("Backing up the phone books"); }
                
                // Each entry is loaded together with both its contact and its phone number through
                // the dotted include paths.
                backup.PhoneBooks.AddRange((from PhoneBook in dataService.CreateQuery<Shared.Database.PhoneBook>().Include("Entries.Contact").Include("Entries.PhoneNumber")
                                          select PhoneBook).ToList().Select(phoneBook => PhoneBook.FromPhoneBook(phoneBook)));
                if (_Logger.IsTraceEnabled) { _Logger.Trace("Backed up {0}.", backup.PhoneBooks.Count); }

                if (_Logger.IsTraceEnabled) { _Logger.Trace("Backing up the call logs."); }

                // Call logs bring their contact. Speed call numbers, on the next line, are loaded
                // without related data.
                backup.CallLogs.AddRange(dataService.CreateQuery<Shared.Database.CallLog>().Include("Contact").ToList().Select(callLog => CallLog.FromCallLog(callLog)));
                if (_Logger.IsTraceEnabled) { _Logger.Trace("Backed up {0}.", backup.CallLogs.Count); }

                if (_Logger.IsTraceEnabled) { _Logger.Trace("Backing up the speed call phone numbers."); }

                backup.SpeedCallPhoneNumbers.AddRange(dataService.CreateQuery<Shared.Database.SpeedCallPhoneNumber>().ToList().Select(speedCallPhoneNumber => SpeedCallPhoneNumber.FromSpeedCallPhoneNumber(speedCallPhoneNumber)));
                if (_Logger.IsTraceEnabled) { _Logger.Trace("Backed up {0}.", backup.SpeedCallPhoneNumbers.Count); }
            }
            finally
            {
                dataService.Dispose();
            }

            // This will convert the backup into a string read to throw into the
            // file system. The text needs to be cleaned up before we save. 
            // Since we are converting to XAML to make the backups easier to investigate.
            if (_Logger.IsTraceEnabled) { _Logger.Trace("Parsing the backup to the contents of the backup file."); }

            // Serializes the whole backup graph, including the configuration dictionary, into one
            // XAML string.
            string text = XmlTools.ConvertToXaml(backup);

            // The first replacement removes the quotes around an encoded CR LF pair, so
            // "&#13;&#10;" in quotes becomes &#13;&#10;. The second removes any double quote that
            // directly follows a real CR LF.
            text = text.Replace("\"&#13;&#10;\"", "&#13;&#10;").Replace("\r\n\"", "\r\n");
            
            // If the file exists delete it.
            if (File.Exists(filePath)) 
            {
                if (_Logger.IsTraceEnabled) { _Logger.Trace("The backup file '{0}' already exists deleting it.", filePath); }
                File.Delete(filePath);
            }
            
            if (_Logger.IsTraceEnabled) { _Logger.Trace("Saving the backup file."); }
            // The write is passed to FileTools together with the path.
            FileTools.DoFileSaveOperationWithExceptionHandling(() => File.WriteAllText(filePath, text), filePath);

            if (_Logger.IsTraceEnabled) { _Logger.Trace("Backup file created successfully."); }
        }

        /// <summary>
        /// Nothing in the data store or configuration changes until the version, parse and
        /// application name checks pass. Each check throws a plain Exception carrying a message
        /// from Errors.
        /// </summary>
        public void RestoreBackupFile(string filePath)
        {
            if (_Logger.IsTraceEnabled) { _Logger.Trace("Restoring backup file '{0}'.", filePath); }

            string text = File.ReadAllText(filePath);
            // Illegal characters are stripped before both the version scan and the XAML parse, so
            // both see the same text.
            text = XmlTools.RemoveIllegalXmlCharacters(text);

            if (_Logger.IsTraceEnabled) { _Logger.Trace("Checking the backup version."); }
            Version backupVersion = GetBackupVersion(text);

            Version applicationVersion = typeof(Backup).Assembly.GetName().Version;

            if (_Logger.IsTraceEnabled) { _Logger.Trace("Verfying compatibility between the backup (v{0}) and the application (v{1})", backupVersion, applicationVersion); }

            if (backupVersion > applicationVersion)
            {
                throw new Exception(Errors.Backup_Restore_VersionCompatibilityError.Formatted(backupVersion, applicationVersion));
            }
            
            // Update the backup in memory.
            text = BackupUpdater.UpdateBackup(text, backupVersion);

            if (_Logger.IsTraceEnabled) { _Logger.Trace("Converting the backup from XAML into a backup object."); }

            object parsed = XmlTools.ParseFromXaml(text);
            Backup backup = parsed as Backup;
            if (backup == null)
            {
                // The message names the runtime type that the XAML actually produced.
                throw new Exception(Errors.Backup_Restore_ConversionError.Formatted(parsed.GetType().FullName));
            }

            // Verify this is our backup.
            if (backup.Application != "zalnomex.CallIt") 
            {
                throw new Exception(Errors.Backup_Restore_AppButWrongNameError.Formatted(backup.Application));
            }

            if (_Logger.IsTraceEnabled) { _Logger.Trace("Backup was created at {0}, restoring.", backup.CreatedAt); }
                       
            // Despite its name, this is the path of the live data store. Its bytes and the
            // serialized configuration are read before the try block, so a failure here throws
            // without any rollback.
            string backupDataStore = DataManager.Current.GetDataStoreLocationAndName();
            byte[] currentDataStore = File.ReadAllBytes(backupDataStore);
            string currentConfigurations = Configuration.Configuration.Current.Serialize();

            try
            {

                if (_Logger.IsTraceEnabled) { _Logger.Trace("Restoring the configuration(s)."); }

                // Crawler settings are merged with the current ones; every other value replaces
                // the setting stored under its key.
                foreach (var kvp in backup.Configurations)
                {
                    if (kvp.Value is ContactCrawlerSettings)
                    {
                        // The current crawler settings are fetched by type, not by kvp.Key, and
                        // they serve as the defaults for the merge.
                        Configuration.Configuration.Current.SetSetting(kvp.Key, UpgradeCrawlerSettings(Configuration.Configuration.Current.GetSetting<ContactCrawlerSettings>(), (ContactCrawlerSettings)kvp.Value));
                    }
                    else
                    {
                        Configuration.Configuration.Current.SetSetting(kvp.Key, kvp.Value);
                    }
                }
                                
                // The restored settings are saved before the data store is touched, and the
                // colours are refreshed so restored theme values take effect.
                ApplicationManager.Current.SaveConfiguration();
                ThemeManager.Current.UpdateColors();

                DataService dataService = DataManager.Current.CreateDataService();
                try
                {
                    if (_Logger.IsTraceEnabled) { _Logger.Trace("Deleting existing DataStore entities."); }

                    if (_Logger.IsTraceEnabled) { _Logger.Trace("Deleting contact phone numbers entities."); }
                    // Deletion runs in this order: phone numbers, contacts, phonebook entries,
                    // phone books, call logs, then speed call numbers. All of it is committed by
                    // one SaveChanges before any backup entity is added.
                    dataService.CreateQuery<Shared.Database.PhoneNumber>().ToList().ForEach(PhoneNumber => dataService.DeleteEntity(PhoneNumber));

                    if (_Logger.IsTraceEnabled) { _Logger.Trace("Deleting contact entities."); }
                    dataService.CreateQuery<Shared.Database.Contact>().ToList().ForEach(Contact => dataService.DeleteEntity(Contact));

                    if (_Logger.IsTraceEnabled) { _Logger.Trace("Deleting phonebook entry entities."); }
                    dataService.CreateQuery<Shared.Database.PhoneBookEntry>().ToList().ForEach(PhoneBookEntry => dataService.DeleteEntity(PhoneBookEntry));

                    if (_Logger.IsTraceEnabled) { _Logger.Trace("Deleting phonebook entities."); }
                    dataService.CreateQuery<Shared.Database.PhoneBook>().ToList().ForEach(PhoneBook => dataService.DeleteEntity(PhoneBook));

                    if (_Logger.IsTraceEnabled) { _Logger.Trace("Deleting call logs."); }
                    dataService.CreateQuery<Shared.Database.CallLog>().ToList().ForEach(CallLog => dataService.DeleteEntity(CallLog));

                    if (_Logger.IsTraceEnabled) { _Logger.Trace("Deleting speed call phone numbers."); }
                    dataService.CreateQuery<Shared.Database.SpeedCallPhoneNumber>().ToList().ForEach(SpeedCallPhoneNumber => dataService.DeleteEntity(SpeedCallPhoneNumber));
                    if (_Logger.IsTraceEnabled) { _Logger.Trace("All done."); }

                    dataService.SaveChanges();

                    if (_Logger.IsTraceEnabled) { _Logger.Trace("Restoring DataStore entities."); }

                    if (_Logger.IsTraceEnabled) { _Logger.Trace("Restoring contact phone numbers."); }
                    // Entities are added in the same order they were backed up and committed by
                    // the second SaveChanges. If that call fails, the deletions are already saved,
                    // and the catch block restores the store from the byte snapshot.
                    backup.Contacts.ForEach(contact => dataService.AddEntity(Contact.ToContact(contact)));

                    if (_Logger.IsTraceEnabled) { _Logger.Trace("Restoring phone books"); }
                    backup.PhoneBooks.ForEach(phoneBook => dataService.AddEntity(PhoneBook.ToPhoneBook(phoneBook)));

                    if (_Logger.IsTraceEnabled) { _Logger.Trace("Restoring call logs."); }
                    backup.CallLogs.ForEach(callLog => dataService.AddEntity(CallLog.ToCallLog(callLog)));

                    if (_Logger.IsTraceEnabled) { _Logger.Trace("Restoring speed call phone numbers."); }
                    backup.SpeedCallPhoneNumbers.ForEach(speedCallPhoneNumber => dataService.AddEntity(SpeedCallPhoneNumber.ToSpeedCallPhoneNumber(speedCallPhoneNumber)));
                    if (_Logger.IsTraceEnabled) { _Logger.Trace("All done."); }

                    dataService.SaveChanges();
                }
                finally
                {
                    if (dataService != null)
                    {
                        dataService.Dispose();
                    }
                }

                if (_Logger.IsTraceEnabled) { _Logger.Trace("Backup restored successfully."); }
            }
            catch (Exception)
            {
                if (_Logger.IsWarnEnabled) { _Logger.Warn("There was a problem during the restore process, so the application data store and configuration(s) are being restored from memory."); }
                // Overwrites the data store file with the bytes read before the try block. The
                // configuration is then reloaded, saved and re-themed in the same way as the
                // normal path. The bare throw rethrows the original exception with its stack
                // trace.
                File.WriteAllBytes(backupDataStore, currentDataStore);
                Configuration.Configuration.Current.Deserialize(currentConfigurations);
                ApplicationManager.Current.SaveConfiguration();
                ThemeManager.Current.UpdateColors();
                throw;
            }
        }

        /// <summary>
        /// Builds new settings from a copy of the backup settings. It then appends every default
        /// profile, followed by each backup profile whose UniqueId is not yet in the list. For
        /// example, with defaults A and B and backup profiles B' and C, the profiles A, B and C are
        /// added, and B' is dropped because B already holds that UniqueId.
        /// </summary>
        private ContactCrawlerSettings UpgradeCrawlerSettings(ContactCrawlerSettings defaults, ContactCrawlerSettings backup)
        {
            ContactCrawlerSettings upgraded = new ContactCrawlerSettings();
            upgraded.CopyFrom(backup);

            // Backups from 1.0.1 and earlier do not have the new profiles, so we need to add them in.
            ContactCrawlerProfiles existing = defaults.Profiles;
            ContactCrawlerProfiles updated = backup.Profiles;

            // Add in the defaults
            upgraded.Profiles.AddRange(existing);

            // Add in any new ones from the backup.
            upgraded.Profiles.AddRange(updated.Where(profile => !upgraded.Profiles.Any(p => p.UniqueId == profile.UniqueId)));

            return upgraded;
        }

        private Version GetBackupVersion(string text)
        {
            // The version is read by scanning the raw text rather than parsing the XML, so a
            // missing root tag is reported as a wrong or corrupted backup.
            if (!text.Contains("<zalnomex_x003A_Backup "))
            {
                throw new Exception(Errors.Backup_Restore_WrongTypeOrCorruptedBackup);
            }

            Version backupVersion;
            string versionText = text.Remove(0, text.IndexOf("<zalnomex_x003A_Backup ")).Remove(0, "<zalnomex_x003A_Backup ApplicationVersion=\"".Length);
            int quoteIndex = versionText.IndexOf('"');
            if (quoteIndex >= 0)
            {
                versionText = versionText.Remove(quoteIndex);
            }
            // Text that is not a valid Version is reported with the same wrong-type-or-corrupted
            // error as a missing root tag.
            if (!Version.TryParse(versionText, out backupVersion))
            {
                throw new Exception(Errors.Backup_Restore_WrongTypeOrCorruptedBackup);
            }

            return backupVersion;
        }

        #endregion
    }
}
