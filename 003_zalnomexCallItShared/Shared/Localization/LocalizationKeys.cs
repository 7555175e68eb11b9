// Keys of the licence token window's texts in the string table (State_* are visual state names).
namespace zalnomex.CallIt.Shared.Localization
{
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
        public static string Localize(string key, params object[] args)
        {
            return Localization.Format(key, args);
        }
    }
}
