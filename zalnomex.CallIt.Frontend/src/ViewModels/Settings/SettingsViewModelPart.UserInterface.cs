/*
 * Edits the display culture, the start-minimized flag and five theme colours, loaded from
 * ApplicationSettings and MainViewSettings. After initialization, each colour change is previewed
 * live through the OnPropertyChanged override. Save copies every value back into both settings
 * objects, switches the localisation culture and refreshes the theme. Cancel only refreshes the
 * theme and leaves the settings objects untouched. ResetColorsToDefault takes its defaults from a
 * freshly constructed ApplicationColors.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    public class UserInterfaceSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Both references are set in Initialize and written to in Save, so calling Save before
        /// Initialize dereferences null.
        /// </summary>
        private ApplicationSettings applicationSettings;
        private MainViewSettings mainViewSettings;
        private string culture;
        private bool startMinimized;
        private string accentColor;
        private string mainColor;
        /// <summary>
        /// This field maps to ApplicationColors.SecondaryColor in Initialize, Save and the preview
        /// alike.
        /// </summary>
        private string basicColor;
        private string strongColor;
        private string markerColor;

        public string Culture
        {
            get { return culture; }
            set
            {
                // Strings compare by value here, so re-entering the same colour text raises no
                // notification and triggers no preview.
                if (value != culture)
                {
                    culture = value;
                    OnPropertyChanged("Culture");
                }
            }
        }
        public bool StartMinimized
        {
            get { return startMinimized; }
            set
            {
                if (value != startMinimized)
                {
                    startMinimized = value;
                    OnPropertyChanged("StartMinimized");
                }
            }
        }
        public string AccentColor
        {
            get { return accentColor; }
            set
            {
                if (value != accentColor)
                {
                    accentColor = value;
                    OnPropertyChanged("AccentColor");
                }
            }
        }
        public string MainColor
        {
            get { return mainColor; }
            set
            {
                if (value != mainColor)
                {
                    mainColor = value;
                    OnPropertyChanged("MainColor");
                }
            }
        }
        public string BasicColor
        {
            get { return basicColor; }
            set
            {
                if (value != basicColor)
                {
                    basicColor = value;
                    OnPropertyChanged("BasicColor");
                }
            }
        }
        public string StrongColor
        {
            get { return strongColor; }
            set
            {
                if (value != strongColor)
                {
                    strongColor = value;
                    OnPropertyChanged("StrongColor");
                }
            }
        }
        public string MarkerColor
        {
            get { return markerColor; }
            set
            {
                if (value != markerColor)
                {
                    markerColor = value;
                    OnPropertyChanged("MarkerColor");
                }
            }
        }
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // Builds a colour set from the five current fields and hands it to ThemeManager
            // without touching applicationSettings. It runs on a colour change only after
            // IsInitialized is true. Initialize calls OnInitialized only after every field is
            // loaded.
            if (IsInitialized && propertyName.EndsWith("Color"))
            {
                // Culture and StartMinimized do not end in Color, so only the five colour
                // properties get here. A change to one colour, such as AccentColor, rebuilds the
                // full set together with the other four current values.
                var colors = new ApplicationColors();
                colors.AccentColor = AccentColor;
                colors.SecondaryColor = BasicColor;
                colors.MainColor = MainColor;
                colors.MarkerColor = MarkerColor;
                colors.StrongColor = StrongColor;
                ThemeManager.Current.UpdateColors(colors);
            }
        }

        /// <summary>
        /// Loading runs through the setters before OnInitialized is called, so these assignments
        /// fall under the IsInitialized guard in OnPropertyChanged.
        /// </summary>
        public override void Initialize()
        {
            applicationSettings = ConfigurationManager.Current.GetSetting<ApplicationSettings>();
            mainViewSettings = ConfigurationManager.Current.GetSetting<MainViewSettings>();
            Culture = applicationSettings.Culture;
            StartMinimized = mainViewSettings.StartMinimized;
            AccentColor = applicationSettings.Colors.AccentColor;
            MainColor = applicationSettings.Colors.MainColor;
            BasicColor = applicationSettings.Colors.SecondaryColor;
            StrongColor = applicationSettings.Colors.StrongColor;
            MarkerColor = applicationSettings.Colors.MarkerColor;
            OnInitialized();
        }
        public void Save()
        {
            // Every value is assigned back before the culture switch. If the CultureInfo
            // constructor throws on an unknown or null name, the settings objects are already
            // updated but the theme is not refreshed.
            applicationSettings.Culture = Culture;
            mainViewSettings.StartMinimized = StartMinimized;
            applicationSettings.Colors.AccentColor = AccentColor;
            applicationSettings.Colors.MainColor = MainColor;
            applicationSettings.Colors.SecondaryColor = BasicColor;
            applicationSettings.Colors.StrongColor = StrongColor;
            applicationSettings.Colors.MarkerColor = MarkerColor;
            Locs.CurrentCulture = new System.Globalization.CultureInfo(Culture);
            ThemeManager.Current.UpdateColors();
        }
        public void Cancel()
        {
            ThemeManager.Current.UpdateColors();
        }
        /// <summary>
        /// Each colour comes from a new ApplicationColors, that is, from its constructor defaults.
        /// Because every assignment goes through a setter, after initialization each colour that
        /// actually changes triggers its own preview, up to five in a row. The settings objects
        /// themselves change only on Save.
        /// </summary>
        public void ResetColorsToDefault()
        {
            AccentColor = new ApplicationColors().AccentColor;
            MainColor = new ApplicationColors().MainColor;
            BasicColor = new ApplicationColors().SecondaryColor;
            StrongColor = new ApplicationColors().StrongColor;
            MarkerColor = new ApplicationColors().MarkerColor;
        }
    }
}
