namespace zalnomex.CallIt.Frontend.ViewModels.ImportExport
{
    /// <summary>
    /// What the import/export window does.
    /// </summary>
    public enum Mode
    {
        ImportContacts,
        ImportCallLogs,
        ExportContacts,
        ExportCallLogs
    }

    /// <summary>
    /// Whether a field is read (source), written (target) or both.
    /// </summary>
    public enum FieldUsage
    {
        Source,
        Target,
        SourceAndTarget
    }
}
