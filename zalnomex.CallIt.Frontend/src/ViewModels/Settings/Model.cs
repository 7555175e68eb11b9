using zalnomex.CallIt.Configuration;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    /// <summary>
    /// The settings pages' access to the stored configuration.
    /// </summary>
    public static class Model
    {
        /// <summary>Puts the settings object into the configuration and stores the configuration.</summary>
        public static void SaveSettings(object settings)
        {
            zalnomex.CallIt.Configuration.Configuration.Current.SetSetting(settings.GetType().FullName, settings);
            ApplicationManager.Current.SaveConfiguration();
        }
    }
}
