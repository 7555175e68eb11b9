/*
 * Exposes the stored HotkeySettings object itself for binding, with no copies of its fields. Save
 * writes no values but asks the HotKeyModule resolved from DependencyResolver to update the hot
 * keys.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Modules;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    public class HotKeySettingsViewModel : ViewModelBase
    {
        private HotkeySettings _settings;

        public HotKeySettingsViewModel()
        {

        }
        public HotkeySettings Settings
        {
            get { return _settings; }
            set 
            {
                if (value != _settings)
                {
                    _settings = value;
                    OnPropertyChanged("Settings");
                }
            }
        }

        public override void Initialize()
        {
            // Assigning through the property raises a Settings change for the view.
            Settings = ConfigurationManager.Current.GetSetting<HotkeySettings>();
        }
        public void Save()
        {
            DependencyResolver.Resolve<HotKeyModule>().UpdateHotKeys();
        }
    }
}
