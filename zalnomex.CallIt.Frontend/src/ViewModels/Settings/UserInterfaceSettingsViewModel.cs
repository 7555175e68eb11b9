/*
 * Edits the user-interface settings (culture, start-minimized flag and five theme colors) on local
 * copies that Initialize loads from the shared settings objects. After initialization each color
 * change rebuilds a full color set from all five fields and hands it to ThemeManager.ModifyTheme
 * as a live preview, while the stored settings stay untouched. Save copies the local values into
 * the settings objects and then applies culture and theme. Cancel reapplies the theme. Initialize
 * must run before Save, because Save writes through the references it loads.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using System.Globalization;
using System.Windows;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    public class UserInterfaceSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Held from Initialize and written to only by Save; before Initialize they are null, and
        /// Save would throw NullReferenceException.
        /// </summary>
        private ApplicationSettings appSettings;
        private MainViewSettings mainViewSettings;

        private string culture;
        private bool startMinimized;
        private string accentColor;
        private string mainColor;
        private string basicColor;
        private string strongColor;
        private string markerColor;

        public UserInterfaceSettingsViewModel()
        {
        }

        #region Properties

        /// <summary>
        /// Each setter raises a change only when the value differs, so assigning the same value
        /// triggers neither a notification nor a theme preview.
        /// </summary>
        public string Culture
        {
            get { return culture; }
            set
            {
                if (culture != value)
                {
                    culture = value;
                    this.OnPropertyChanged("Culture");
                }
            }
        }

        public bool StartMinimized
        {
            get { return startMinimized; }
            set
            {
                if (startMinimized != value)
                {
                    startMinimized = value;
                    this.OnPropertyChanged("StartMinimized");
                }
            }
        }

        public string AccentColor
        {
            get { return accentColor; }
            set
            {
                if (accentColor != value)
                {
                    accentColor = value;
                    this.OnPropertyChanged("AccentColor");
                }
            }
        }

        public string MainColor
        {
            get { return mainColor; }
            set
            {
                if (mainColor != value)
                {
                    mainColor = value;
                    this.OnPropertyChanged("MainColor");
                }
            }
        }

        public string BasicColor
        {
            get { return basicColor; }
            set
            {
                if (basicColor != value)
                {
                    basicColor = value;
                    this.OnPropertyChanged("BasicColor");
                }
            }
        }

        public string StrongColor
        {
            get { return strongColor; }
            set
            {
                if (strongColor != value)
                {
                    strongColor = value;
                    this.OnPropertyChanged("StrongColor");
                }
            }
        }

        public string MarkerColor
        {
            get { return markerColor; }
            set
            {
                if (markerColor != value)
                {
                    markerColor = value;
                    this.OnPropertyChanged("MarkerColor");
                }
            }
        }

        #endregion

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // The check keeps the setter calls made while Initialize loads stored colors from
            // previewing themes, provided IsInitialized is still false at that point.
            if (IsInitialized)
            {
                if (propertyName.IsIn("AccentColor", "BasicColor", "MainColor", "StrongColor", "MarkerColor"))
                {
                    var themeManager = ThemeManager.GetInstance();
                    // The new set is filled from all five current fields rather than only the
                    // changed one, so the preview always shows the complete edited palette.
                    // BasicColor maps onto SecondaryColor.
                    var colors = new ApplicationColors();
                    colors.AccentColor = accentColor;
                    colors.SecondaryColor = basicColor;
                    colors.MainColor = mainColor;
                    colors.MarkerColor = markerColor;
                    colors.StrongColor = strongColor;
                    themeManager.ModifyTheme(colors);
                }
            }
        }

        public override void Initialize()
        {
            appSettings = SettingsManager.GetInstance().GetSetting<ApplicationSettings>();
            mainViewSettings = SettingsManager.GetInstance().GetSetting<MainViewSettings>();

            // Each assignment goes through the property setter and raises a change notification.
            // base.Initialize runs only after all values are in place.
            Culture = appSettings.CurrentCulture;
            StartMinimized = mainViewSettings.StartMinimized;
            AccentColor = appSettings.Colors.AccentColor;
            BasicColor = appSettings.Colors.SecondaryColor;
            MainColor = appSettings.Colors.MainColor;
            MarkerColor = appSettings.Colors.MarkerColor;
            StrongColor = appSettings.Colors.StrongColor;

            base.Initialize();
        }

        /// <summary>
        /// Values are copied into the settings objects that Initialize obtained, so they replace
        /// what any other code reads from those objects. Culture is applied from the field; a null
        /// or unknown culture name makes the CultureInfo constructor throw after the colors have
        /// already been copied.
        /// </summary>
        public void Save()
        {
            appSettings.CurrentCulture = Culture;
            mainViewSettings.StartMinimized = StartMinimized;
            appSettings.Colors.AccentColor = AccentColor;
            appSettings.Colors.MainColor = MainColor;
            appSettings.Colors.StrongColor = StrongColor;
            appSettings.Colors.SecondaryColor = BasicColor;
            appSettings.Colors.MarkerColor = MarkerColor;
            CultureManager.GetInstance().SetCulture(new CultureInfo(culture));
            ThemeManager.GetInstance().ApplyTheme();
        }

        public void Cancel()
        {
            //falls eine Farb-Änderung erfolgt ist, wird hier wieder das ursprüngliche Theme angewendet
            ThemeManager.GetInstance().ApplyTheme();
        }

        public void ResetColorsToDefault()
        {
            // A fresh ApplicationColors supplies the default values. Each of the five assignments
            // below that changes a color triggers its own preview, so intermediate previews mix
            // defaults with colors not yet reset.
            var defaultColors = new ApplicationColors();
            AccentColor = defaultColors.AccentColor;
            MainColor = defaultColors.MainColor;
            StrongColor = defaultColors.StrongColor;
            BasicColor = defaultColors.SecondaryColor;
            MarkerColor = defaultColors.MarkerColor;
        }
    }
}
