// Texts of the call tab: string-table key and the text used when the table has none.
namespace zalnomex.CallIt.Shared.Strings
{
    using zalnomex.CallIt.Shared.Localization;

    public static class CommonStr
    {
        public static LocString Today { get { return Text("CommonStr.Today", "Today, {0:t}"); } }
        public static LocString CmbPrintMessageNoHookAvailable { get { return Text("CommonStr.CmbPrintMessageNoHookAvailable", "No handset available"); } }
        public static LocString AtAllInternalDevices { get { return Text("CommonStr.AtAllInternalDevices", "All internal devices"); } }
        public static LocString TransferTo { get { return Text("CommonStr.TransferTo", "Transfer to {0}"); } }

        /// <summary>Pattern of a typed number to look up: area code (group 1), a separator, the number (group 2).</summary>
        public static LocString Identifier { get { return Text("CommonStr.Identifier", @"^\s*(0\d{2,5})[ /-]+(\d{3,})\s*$"); } }
        public static LocString PhoneFormatted { get { return Text("CommonStr.PhoneFormatted", "Looking up {0}"); } }
        public static LocString NoContactsFound { get { return Text("CommonStr.NoContactsFound", "No contacts found"); } }

        private static LocString Text(string key, string text)
        {
            return new LocString(key) { DefaultText = text };
        }
    }
}
