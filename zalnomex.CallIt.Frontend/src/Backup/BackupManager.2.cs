/*
 * Writes the application's settings and four database tables (contacts, phone books, call logs,
 * speed calls) into a single JSON backup file, and restores them from one. Creation builds a
 * Backup object, serializes it, applies one text replacement and overwrites the target file.
 * Restore reads and decodes the file, refuses a backup from a newer application version, then
 * upgrades and deserializes the text and checks the application name. It then merges the settings,
 * saves them, and replaces the database tables inside one transaction. The settings file bytes are
 * captured first so they can be written back if any restore step throws.
 */
using Holders;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Extensions;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Transactions;
using Db = zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Backup
{
    /// <summary>
    /// Manage backup and restore session.
    /// </summary>
    public class BackupManager
    {
        #region Private Fields

        /// <summary>
        /// One static logger is shared by the single instance; its name comes from a resource
        /// string.
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger(ResourceStrings.GetString(7707));

        #endregion

        #region Public Properties

        /// <summary>
        /// Get the <see cref="BackupManager"/> instance.
        /// </summary>
        public static BackupManager Current { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Create new instance of the <see cref="BackupManager"/> class.
        /// </summary>
        static BackupManager()
        {
            // The static constructor runs once before the class is first used, and the constructor
            // below is private, so callers outside the class cannot create another instance and
            // use Current instead.
            Current = new BackupManager();
        }

        /// <summary>
        /// Create a new instance of the <see cref="BackupManager"/> class.
        /// </summary>
        private BackupManager()
        {

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a new backup file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void CreateBackupFile(string filePath)
        {
            // Each trace call is guarded by IsEnabled, so nothing is logged and no arguments are
            // formatted when trace logging is off.
            if (logger.IsEnabled(LogLevel.Trace))
                logger.Trace("CreateBackupFile() Building file path '{0}'.", filePath);

            var backup = new Backup();

            // DateTime.Now stores local time; restore only logs this value and does not check it.
            backup.Created = DateTime.Now;
            backup.ApplicationName = ResourceStrings.GetString(4554);
            backup.AppVersion = AssemblyManager.Instance.CurrentVersion.ToString();

            if (logger.IsEnabled(LogLevel.Trace))
                logger.Trace("CreateBackupFile() Adding crawler settings to backup");

            // The whole settings dictionary is put into the backup; on restore each entry is
            // written back by its key, and crawler settings are merged rather than replaced.
            backup.CrawlerSettings = ProgramSettingsManager.Current.Configuration.Settings;

            if (logger.IsEnabled(LogLevel.Trace))
                logger.Trace("CreateBackupFile() Creating backup content..");

            // Create content per database table.
            using (var context = new Db.DataService())
            {
                if (logger.IsEnabled(LogLevel.Trace))
                    logger.Trace("CreateBackupFile() Adding contacts to backup");

                // ToList runs the query while the context is still open. The Include, whose path
                // is a resource string, asks for a related navigation to be loaded with each
                // contact before the context is disposed.
                var contacts = context.CreateQuery<Db.Contact>().Include(ResourceStrings.GetString(4752)).ToList();

                // Each database entity becomes the backup's own Contact type through an explicit
                // cast operator; restore casts the other way.
                backup.Contacts.AddRange(contacts.Select(c => (Contact) c), false);

                if (logger.IsEnabled(LogLevel.Trace))
                    logger.Trace("CreateBackupFile() Filled backup with {0} contacts.", backup.Contacts.Count);

                if (logger.IsEnabled(LogLevel.Trace))
                    logger.Trace("CreateBackupFile() Adding phonebooks to backup");

                var phoneBooks = context.CreateQuery<Db.PhoneBook>().Include(ResourceStrings.GetString(4881)).ToList();

                backup.PhoneBooks.AddRange(phoneBooks.Select(p => (PhoneBook) p), false);

                if (logger.IsEnabled(LogLevel.Trace))
                    logger.Trace("CreateBackupFile() Filled backup with {0} phonebooks.", backup.PhoneBooks.Count);

                if (logger.IsEnabled(LogLevel.Trace))
                    logger.Trace("CreateBackupFile() Adding calllogs to backup");

                // Call logs and speed calls are loaded without an Include, unlike contacts and
                // phone books.
                var callLogs = context.CreateQuery<Db.CallLog>().ToList();

                backup.CallLogs.AddRange(callLogs.Select(p => (CallLog) p), false);

                if (logger.IsEnabled(LogLevel.Trace))
                    logger.Trace("CreateBackupFile() Filled backup with {0} calllogs.", backup.CallLogs.Count);

                if (logger.IsEnabled(LogLevel.Trace))
                    logger.Trace("CreateBackupFile() Adding speedcalls to backup");

                var speedCalls = context.CreateQuery<Db.SpeedCallPhoneNumber>().ToList();

                backup.SpeedCalls.AddRange(speedCalls.Select(p => (SpeedCallPhoneNumber) p), false);

                if (logger.IsEnabled(LogLevel.Trace))
                    logger.Trace("CreateBackupFile() Filled backup with {0} speedcalls.", backup.SpeedCalls.Count);
            }

            if (logger.IsEnabled(LogLevel.Trace))
                logger.Trace("CreateBackupFile() Adding content to backup.");

            // Serialize backup object.
            string content = backup.ToJson();

            // The replacement covers the whole serialized text, and both strings are resource
            // strings. Restore passes the file text through BackupContentConverter.Decode before
            // doing anything else with it.
            content = content.Replace(ResourceStrings.GetString(5254), ResourceStrings.GetString(5269));

            // Any file already at the path is deleted, so the written content replaces it
            // completely.
            if (File.Exists(filePath))
            {
                if (logger.IsEnabled(LogLevel.Trace))
                    logger.Trace("CreateBackupFile() Removing existing backup file");

                File.Delete(filePath);
            }

            if (logger.IsEnabled(LogLevel.Trace))
                logger.Trace("CreateBackupFile() Writing backup file.");

            // The write runs as a delegate passed to FileAccessHelper.TryWrite along with the
            // target path.
            FileAccessHelper.TryWrite(() => File.WriteAllText(filePath, content), filePath);

            if (logger.IsEnabled(LogLevel.Trace))
                logger.Trace("CreateBackupFile() Wrote backup file.");
        }

        /// <summary>
        /// Restore application state based on the backup file specified.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void RestoreBackupFile(string filePath)
        {
            if (logger.IsEnabled(LogLevel.Trace))
                logger.Trace("RestoreBackupFile() Restoring backup from '{0}'.", filePath);

            string content = File.ReadAllText(filePath);

            // Decoding comes first because the version search and deserialization below both work
            // on the decoded text.
            content = BackupContentConverter.Decode(content);

            // Check app version based on backup file.
            if (logger.IsEnabled(LogLevel.Trace))
                logger.Trace("RestoreBackupFile() Retrieving version of database backup.");

            // The version is read from the text before Upgrade and deserialization, so a backup
            // that is too new is refused before its content is interpreted.
            Version backupAppVersion = _parseVersionJson(content);

            Version currentVersion = AssemblyManager.Instance.CurrentVersion;

            if (logger.IsEnabled(LogLevel.Trace))
                logger.Trace("RestoreBackupFile() Comparing versions, Backup version={0}, Application version={1}.",
                    backupAppVersion, currentVersion);

            // Version compares component by component. For example, a 2.1 backup against a 2.0
            // application throws, while 1.10 against 1.9 is newer and also throws. Backups of an
            // equal or older version continue.
            if (backupAppVersion > currentVersion)
                throw new InvalidOperationException(string.Format("Restoring backupfile av appVersion={0} is not supported by the current appVersion={1}.",
                    backupAppVersion, currentVersion));

            // Upgrade receives the parsed backup version together with the text, and its result
            // replaces the content that is deserialized.
            content = BackupContentConverter.Upgrade(content, backupAppVersion);

            if (logger.IsEnabled(LogLevel.Trace))
                logger.Trace("RestoreBackupFile() Backupfile compatible with this version of the application, restoring backup content.");

            // Deserialize backup content.
            object backupObject = BackupContentConverter.Deserialize(content);

            // The "as" cast gives null when the deserialized object is not a Backup, and the check
            // below turns that into an exception.
            Backup backup = backupObject as Backup;

            if (backup == null)
                throw new InvalidOperationException(string.Format("Backup file content is of unexpected type '{0}'.",
                    backupObject.GetType().FullName));

            // The name must equal the same resource string CreateBackupFile writes, so a file
            // whose stored name differs is refused before any state changes.
            if (backup.ApplicationName != ResourceStrings.GetString(4554))
                throw new InvalidOperationException(
                    string.Format("Backup file reference does not match: '{0}'.",
                        backup.ApplicationName));

            if (logger.IsEnabled(LogLevel.Trace))
                logger.Trace("RestoreBackupFile() Backup created '{0}'.", backup.Created);

            // Keep current settings to revert to on failure.
            string settingsFilePath = ProgramSettingsManager.SettingsFilePath;
            // The snapshot is taken before the try block. If the settings file cannot be read, the
            // restore stops here with settings and database untouched.
            byte[] settingsContent = File.ReadAllBytes(settingsFilePath);

            try
            {
                if (logger.IsEnabled(LogLevel.Trace))
                    logger.Trace("RestoreBackupFile() Restoring settings.");

                // Update settings
                foreach (var item in backup.CrawlerSettings)
                {
                    // Contact crawler settings are merged with the current ones by
                    // _updateCrawlerSettings. Every other entry simply overwrites the current
                    // value under the same key.
                    if (item.Value is ContactCrawlerSettings)
                    {
                        // The current crawler settings are looked up by type, not by item.Key, and
                        // the merged result is then stored under item.Key.
                        var crawlerSettings = _updateCrawlerSettings(
                            ProgramSettingsManager.Current.Configuration
                                .GetSetting<ContactCrawlerSettings>(),
                            (ContactCrawlerSettings) item.Value);

                        ProgramSettingsManager.Current.Configuration.SetSetting(item.Key,
                            crawlerSettings);
                    }
                    else
                        ProgramSettingsManager.Current.Configuration.SetSetting(item.Key,
                            item.Value);
                }

                // Settings reach disk here, before any database work. A database failure after
                // this point therefore relies on the catch block to put the old settings file
                // back.
                ProgramSettingsManager.Current.SaveSettings();

                // The program file cache is cleared after the new settings are saved and before
                // the database is replaced.
                ProgramFileCache.Instance.Clear();

                // Clear database
                using (var scope = new TransactionScope())
                using (var entityContext = new Db.DataService())
                {
                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Cleaning database");

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Removing phone numbers.");

                    // Phone numbers are removed before contacts, and phone book entries before
                    // phone books. Each table is fully loaded with ToList before its rows are
                    // deleted.
                    entityContext.CreateQuery<Db.PhoneNumber>().ToList().ForEach(d => entityContext.DeleteEntity(d));

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Removing contacts.");

                    entityContext.CreateQuery<Db.Contact>().ToList().ForEach(d => entityContext.DeleteEntity(d));

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Removing phonebook entries.");

                    entityContext.CreateQuery<Db.PhoneBookEntry>().ToList().ForEach(d => entityContext.DeleteEntity(d));

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Removing phonebooks.");

                    entityContext.CreateQuery<Db.PhoneBook>().ToList().ForEach(d => entityContext.DeleteEntity(d));

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Removing calllogs.");

                    entityContext.CreateQuery<Db.CallLog>().ToList().ForEach(d => entityContext.DeleteEntity(d));

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Removing speed calls.");

                    entityContext.CreateQuery<Db.SpeedCallPhoneNumber>().ToList().ForEach(d => entityContext.DeleteEntity(d));

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Saving changes.");

                    // The deletions are saved on their own, before any record is added. If an add
                    // or the second SaveChanges fails, the transaction scope rolls the deletions back.
                    entityContext.SaveChanges();

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Cleaned database.");

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Adding contacts.");

                    // Contacts are added before phone books, and each backup object is cast back
                    // to its database entity type.
                    backup.Contacts.ForEach(d => entityContext.AddEntity<Db.Contact>((Db.Contact) d));

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Adding phonebooks.");

                    backup.PhoneBooks.ForEach(d => entityContext.AddEntity<Db.PhoneBook>((Db.PhoneBook) d));

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Adding calllogs");

                    backup.CallLogs.ForEach(d => entityContext.AddEntity<Db.CallLog>((Db.CallLog) d));

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Adding speed calls");

                    backup.SpeedCalls.ForEach(d => entityContext.AddEntity<Db.SpeedCallPhoneNumber>((Db.SpeedCallPhoneNumber) d));

                    if (logger.IsEnabled(LogLevel.Trace))
                        logger.Trace("RestoreBackupFile() Saving changes.");

                    entityContext.SaveChanges();

                    // Complete is reached only when both SaveChanges calls succeed. If any step
                    // throws first, disposing the scope rolls the transaction back.
                    scope.Complete();
                }

                if (logger.IsEnabled(LogLevel.Trace))
                    logger.Trace("RestoreBackupFile() Restore done.");
            }
            catch (Exception)
            {
                if (logger.IsEnabled(LogLevel.Warn))
                    logger.Warn("RestoreBackupFile() Error restoring backup, reverting settings.");

                // Only the settings file on disk is rewritten from the snapshot. Database changes
                // are rolled back by the uncompleted transaction scope. "throw;" keeps the original
                // exception and stack trace.
                File.WriteAllBytes(settingsFilePath, settingsContent);

                throw;
            }
        }

        #endregion

        #region BackupFile

        /// <summary>
        /// Builds a fresh settings object. IsEnabled comes from the backup (toSettings), and
        /// profiles start with the current ones (fromSettings), followed by backup profiles whose
        /// Name is not already present. Example: current profiles A and B with backup profiles B
        /// and C give A, B and C, where B is the current profile and the backup's B is dropped.
        /// </summary>
        private ContactCrawlerSettings _updateCrawlerSettings(ContactCrawlerSettings fromSettings,
            ContactCrawlerSettings toSettings)
        {
            var target = new ContactCrawlerSettings();

            target.IsEnabled = toSettings.IsEnabled;

            target.Profiles.AddRange(fromSettings.Profiles, false);

            target.Profiles.AddRange(toSettings.Profiles.Where(d => !target.Profiles.Any(e => e.Name == d.Name)), false);

            return target;
        }

        /// <summary>
        /// The whole decoded backup text is passed in. The version is taken from capture group 1 of
        /// the first match of a resource-string pattern, which can occur anywhere in the text
        /// unless the pattern is anchored.
        /// </summary>
        private Version _parseVersionJson(string versionString)
        {
            // A missing match and an unparsable capture both end the restore with an
            // InvalidOperationException, before anything has been changed.
            if (!Regex.IsMatch(versionString, ResourceStrings.GetString(7345)))
                throw new InvalidOperationException("Application version does start with 'v'.");

            Version backupAppVersion;
            if (!Version.TryParse(
                Regex.Match(versionString, ResourceStrings.GetString(7345)).Groups[1].Value
                , out backupAppVersion))
                throw new InvalidOperationException("Error parsing backup application version.");

            return backupAppVersion;
        }

        #endregion
    }
}
