// Named texts of the string table that the client reads as properties.
namespace zalnomex.CallIt.Shared.Localization
{
    public static class Trans
    {
        public static string WINDOWS_VERSION_NOT_SUPPORTED_CONTENT
        {
            get { return Localization.Format("WINDOWS_VERSION_NOT_SUPPORTED_CONTENT"); }
        }

        public static string WINDOWS_VERSION_NOT_SUPPORTED_TO_RECENT_CONTENT
        {
            get { return Localization.Format("WINDOWS_VERSION_NOT_SUPPORTED_TO_RECENT_CONTENT"); }
        }
    }

    public static class Strings
    {
        public static LocString CreateNewProfile { get { return new LocString("CreateNewProfile"); } }
        public static LocString DeleteConfigurationProfile { get { return new LocString("DeleteConfigurationProfile"); } }
        public static LocString DeleteProfile { get { return new LocString("DeleteProfile"); } }
        public static LocString Menu_Config_AnswerMachines_Disable { get { return new LocString("Menu_Config_AnswerMachines_Disable"); } }
        public static LocString Menu_Config_AnswerMachines_Enable { get { return new LocString("Menu_Config_AnswerMachines_Enable"); } }
        public static LocString PleaseEnterTheNameOfTheNewProfile { get { return new LocString("PleaseEnterTheNameOfTheNewProfile"); } }
        public static LocString RESOURCE_STRING_DES_CONTINUE { get { return new LocString("RESOURCE_STRING_DES_CONTINUE"); } }
        public static LocString RESOURCE_STRING_DES_WARNING_NIGHTSERVICE { get { return new LocString("RESOURCE_STRING_DES_WARNING_NIGHTSERVICE"); } }
        public static LocString RESOURCE_STRING_DES_WARNING_TITLE { get { return new LocString("RESOURCE_STRING_DES_WARNING_TITLE"); } }
    }
}
