using zalnomex.CallIt.Configuration;

namespace zalnomex.CallIt.Frontend.Tools
{
    /// <summary>
    /// What the phone wrapper reads of the application: the configuration and the own country code.
    /// </summary>
    internal static class AppState
    {
        public static IConfigurationManager Current
        {
            get { return ConfigurationManager.Current; }
        }

        public static string NationalCode
        {
            get { return Current.GetSetting<DialSettings>().DialingCodesCountry; }
        }
    }
}
