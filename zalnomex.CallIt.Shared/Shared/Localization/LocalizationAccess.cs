// The other ways the client reaches the string table: managers, resolvers and named texts.
namespace zalnomex.CallIt.Shared.Localization
{
    using System.Globalization;

    public enum LangCode
    {
        De,
        En,
        Fr,
        Pl
    }

    public enum eLocalization
    {
        Report_ResourcenText_Dialog,
        Report_ResourcenText_Export,
        Report_ResourcenText_ExportFormats,
        Report_ResourcenText_Navigation,
        Report_ResourcenText_Orientation,
        Report_ResourcenText_Print,
        Report_ResourcenText_Scaling,
        Report_ResourcenText_SendEmailDialog,
        Report_ResourcenText_StateReport,
        Report_ResourcenText_Toggle,
        Report_ResourcenText_View
    }

    public static class LocResolver
    {
        public static LocString Get(eLocalization group)
        {
            return new LocString(group.ToString());
        }
    }

    public static class LocalizationService
    {
        public const string ELEMENT_ID = "CALLIT_ELEMENT_ID";
    }

    public class LocManager
    {
        private static readonly LocManager current = new LocManager();

        public static LocManager Current
        {
            get { return current; }
        }

        public LocString CallLogs
        {
            get { return new LocString("CallLogs"); }
        }

        public LocString MsgBoxDeleteCallLogsText
        {
            get { return new LocString("MsgBoxDeleteCallLogsText"); }
        }

        public LocString MsgBoxClearCallLogsText
        {
            get { return new LocString("MsgBoxClearCallLogsText"); }
        }

        public string Get(string category, string key)
        {
            return Localization.Format(category + "." + key);
        }
    }

    public static class Locs
    {
        public static CultureInfo CurrentCulture
        {
            get { return CultureInfo.CurrentUICulture; }
            set { Localization.Language = value.Name; }
        }

        public static LocString SettingsGui_SaveNotice
        {
            get { return new LocString("SettingsGui_SaveNotice"); }
        }

        public static LocString SettingsGui_SaveNoticeContent
        {
            get { return new LocString("SettingsGui_SaveNoticeContent"); }
        }
    }

    public static class LocService
    {
        public static LocString zalnomex_CallIt_Frontend_Applications_MainApplication_UnregisterDeviceWindowCaption
        {
            get { return new LocString("UnregisterDeviceWindowCaption"); }
        }

        public static LocString zalnomex_CallIt_Frontend_Applications_MainApplication_UnregisterDeviceWindowMessage
        {
            get { return new LocString("UnregisterDeviceWindowMessage"); }
        }
    }
}

namespace zalnomex.CallIt.Shared.Localization
{
    public static class LocalizationFramework
    {
        /// <summary>Longest name a text input dialog takes.</summary>
        public const int WordBreakMaxLen = 64;
    }

    public static class EnumLocalizationMapping
    {
        public static string ErrorUnsupportedEnumValue
        {
            get { return Localization.Format("ErrorUnsupportedEnumValue"); }
        }
    }
}
