/*
 * Edit view model for the contact crawler settings. Initialize reads ContactCrawlerSettings from
 * the current configuration into an enabled flag and a profile collection. The profile methods
 * change that collection and the selection, and Save writes both values back onto the same
 * settings object. Initialize has to run before Save, because the settings object is only fetched
 * there.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    public class ContactCrawlerSettingsViewModel : ViewModelBase
    {
        #region Properties
        private ContactCrawlerSettings _settings;
        private bool _enabled;
        private ContactCrawlerProfiles _profiles;
        private ContactCrawlerProfile _selectedProfile;
        /// <summary>
        /// Initialize later replaces this empty collection with the one taken from the settings,
        /// which raises a Profiles change for the view.
        /// </summary>
        public ContactCrawlerSettingsViewModel()
        {
            //Initialize the crawlerProfiles here to prevent sporadic null reference exceptions.
            _profiles = new ContactCrawlerProfiles();
        }

        public bool IsCrawlerEnabled
        {
           get { return _enabled; }
            set
            {
                // The setter raises PropertyChanged only when the value really changes, so
                // assigning the current value is silent.
                if (value != _enabled)
                {
                    _enabled = value;
                OnPropertyChanged("IsCrawlerEnabled");
            }
            }
        }

        public ContactCrawlerProfiles Profiles
        {
            get { return _profiles; }
            set
            {
                if (value != _profiles)
                {
                    _profiles = value;
                    OnPropertyChanged("Profiles");
                }
            }
        }

        public ContactCrawlerProfile SelectedProfile
        {
            get { return _selectedProfile; }
            set
            {
                if (value != _selectedProfile)
                {
                    _selectedProfile = value;
                    OnPropertyChanged("SelectedProfile");
                }
            }
        }
        #endregion

        #region Overrides
        public override void Initialize()
        {
            _settings = ConfigurationManager.Current.GetSetting<ContactCrawlerSettings>();

            IsCrawlerEnabled = _settings.IsEnabled;
            Profiles = _settings.Profiles;
            // The stored collection may be null or empty, and then SelectedProfile keeps its
            // earlier value; otherwise the first profile becomes selected.
            if (Profiles != null && Profiles.Count > 0)
            {
                SelectedProfile = Profiles[0];
            }
        }
        #endregion

        #region Methods
        public void AddProfile()
        {
            var addedProfile = new ContactCrawlerProfile();
            // Profiles must be non-null here, since it is used without a check.
            Profiles.Add(addedProfile);
            // The new blank profile becomes the selection, so the view's selection moves to it at
            // once.
            SelectedProfile = addedProfile;
        }

        public void DeleteProfile(ContactCrawlerProfile profile)
        {
            var removed = Profiles.Remove(profile);
        }
        /// <summary>
        /// Save only copies the values onto the settings object fetched in Initialize; it makes no
        /// persistence call itself.
        /// </summary>
        public void Save()
        {
            _settings.IsEnabled = IsCrawlerEnabled;
            _settings.Profiles = Profiles;
        }
        #endregion
    }
}
