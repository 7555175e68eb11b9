namespace zalnomex.CallIt.Frontend.Backup
{
    /// <summary>
    /// Messages of a failed restore.
    /// </summary>
    internal static class Errors
    {
        public const string Backup_Restore_VersionCompatibilityError = "The backup was made by version {0}, which is newer than this version {1}.";
        public const string Backup_Restore_ConversionError = "The file holds a {0}, not a backup.";
        public const string Backup_Restore_AppButWrongNameError = "The backup was made by another application ({0}).";
        public const string Backup_Restore_WrongTypeOrCorruptedBackup = "The file is not a backup or it is damaged.";
    }
}
