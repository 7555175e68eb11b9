// Stand-in for the Outlook interop enumerations (only the values the callers use).
namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0,
        olContactItem = 2,
        olJournalItem = 4
    }

    public enum OlDefaultFolders
    {
        olFolderInbox = 6,
        olFolderContacts = 10,
        olFolderJournal = 11
    }

    public enum OlObjectClass
    {
        olSelection = 74
    }
}
