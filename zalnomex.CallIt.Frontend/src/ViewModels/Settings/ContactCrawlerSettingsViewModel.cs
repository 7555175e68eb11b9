/*
 * Lets the user toggle the contact crawler and manage its profile list. Initialize loads
 * ContactCrawlerSettings from SettingsManager.Current, exposes its profiles and enabled flag, and
 * preselects the first profile. AddProfile and DeleteProfile change that collection. Save assigns
 * the collection and flag back to the settings object, which Initialize must have loaded first.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    public class ContactCrawlerSettingsViewModel : ViewModelBase
    {
        private ContactCrawlerSettings _contactCrawlerSettings;
        private bool _isCrawlerEnabled;
        private ContactCrawlerProfiles _profiles;
        private ContactCrawlerProfile _selectedProfile;

        public ContactCrawlerSettingsViewModel()
        {
            _profiles = new ContactCrawlerProfiles();
        }

        #region ContactCrawler

        public bool IsCrawlerEnabled
        {
            get { return _isCrawlerEnabled; }
            set
            {
                if (value != _isCrawlerEnabled)
                {
                    _isCrawlerEnabled = value;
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

        public override void Initialize()
        {
            _contactCrawlerSettings = SettingsManager.Current.GetSetting<ContactCrawlerSettings>();

            Profiles = _contactCrawlerSettings.Profiles;

            // The selection is set through the field, so no SelectedProfile notification is
            // raised. With an empty list the selection keeps its previous value, which is null on
            // a fresh instance.
            if (Profiles.Count > 0)
            {
                _selectedProfile = _profiles[0];
            }

            IsCrawlerEnabled = _contactCrawlerSettings.Enabled;
        }

        public void AddProfile()
        {
            var profile = new ContactCrawlerProfile();
            _profiles.Add(profile);

            // Going through the property raises SelectedProfile, so the new default-constructed
            // profile becomes the selection.
            SelectedProfile = profile;
        }

        public void DeleteProfile(ContactCrawlerProfile profile)
        {
            // Removing a profile that is not in the list changes nothing. SelectedProfile is left
            // as it was either way.
            var success = _profiles.Remove(profile);
        }


        public void Save()
        {
            _contactCrawlerSettings.Profiles = Profiles;
            _contactCrawlerSettings.Enabled = IsCrawlerEnabled;
        }
    }
}
