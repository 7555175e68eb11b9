// Keys of the licence token window's texts in the string table (State_* are visual state names).
namespace zalnomex.CallIt.Shared.Localization
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public static class LocalizationKeys
    {
        public const string ErrorMsg_InvalidToken = "ErrorMsg_InvalidToken";
        public const string ErrorMsg_Level5 = "ErrorMsg_Level5";
        public const string ErrorMsg_LicenseInvalid = "ErrorMsg_LicenseInvalid";
        public const string ErrorMsg_Licensing = "ErrorMsg_Licensing";
        public const string ErrorMsg_NotLicensed = "ErrorMsg_NotLicensed";
        public const string ErrorMsg_OtherError = "ErrorMsg_OtherError";
        public const string ErrorMsg_ServingServer = "ErrorMsg_ServingServer";
        public const string Header_Token = "Header_Token";
        public const string MsgBoxTokenInvalid_Caption = "MsgBoxTokenInvalid_Caption";
        public const string Notes_Token = "Notes_Token";
        public const string State_Step2 = "Step2";
    }

    public static class LocalizationHelper
    {
        /// <summary>Gives the window's title and the texts of the element and its logical children the table's text for them, where it has one.</summary>
        public static void Localize(DependencyObject element, Window window)
        {
            window.Title = Localization.Lookup(window.Title) ?? window.Title;
            LocalizeTexts(element);
        }

        private static void LocalizeTexts(DependencyObject element)
        {
            var textBlock = element as TextBlock;
            if (textBlock != null)
                textBlock.Text = Localization.Lookup(textBlock.Text) ?? textBlock.Text;
            var control = element as ContentControl;
            if (control != null && control.Content is string)
                control.Content = Localization.Lookup((string)control.Content) ?? control.Content;
            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
                LocalizeTexts(child);
        }
    }
}
