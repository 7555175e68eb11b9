/*
 * Manages configuration profiles that come from a profile manager, and drives eight settings page
 * view models from them. Selecting a profile has the manager load it and then reinitializes every
 * page. Save runs all page saves as one combined operation, then writes the selected profile and
 * the profile list. Create and delete change the manager's list, move the selection, and write the
 * list right away. The manager and all eight pages must be assigned before Initialize or any
 * selection, because Profiles reads through the manager and selection calls Initialize on each
 * page.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.Profiles
{
    #region Imports

    using zalnomex.CallIt.Configuration;
    using zalnomex.CallIt.Frontend.Components.Mvvm;
    using zalnomex.CallIt.Frontend.Profiles;
    using zalnomex.CallIt.Frontend.ViewModels.Configuration;
    using zalnomex.CallIt.Shared.Async;
    using zalnomex.CallIt.Shared.Localization;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    #endregion Imports

    /// <summary>
    /// The properties below are plain setters that raise no change notification, so they are meant
    /// to be set once, before the view binds or Initialize runs.
    /// </summary>
    public class ProfileManagerViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Null means nothing is selected; Save, CanSave, CanDeleteSelectedProfile and
        /// DeleteSelectedProfile all test for it.
        /// </summary>
        private ConfigurationProfile selectedProfile;
        private ProfileManager profileManager;
        private AnswerMachinesViewModel answerMachinesViewModel;
        private CallForwardViewModel callForwardViewModel;
        private DialViewModel dialViewModel;
        private ISDNViewModel isdnViewModel;
        private MsnsViewModel msnsViewModel;
        private NightServiceViewModel nightServiceViewModel;
        private SystemViewModel systemViewModel;
        private UserDevicesViewModel userDevicesViewModel;

        #endregion Fields

        #region Constructors

        public ProfileManagerViewModel()
        {
        }

        #endregion Constructors

        #region Properties

        public ProfileManager ProfileManager
        {
            get
            {
                return this.profileManager;
            }
            set
            {
                this.profileManager = value;
            }
        }

        public AnswerMachinesViewModel AnswerMachinesViewModel
        {
            get
            {
                return this.answerMachinesViewModel;
            }
            set
            {
                this.answerMachinesViewModel = value;
            }
        }

        public CallForwardViewModel CallForwardViewModel
        {
            get
            {
                return this.callForwardViewModel;
            }
            set
            {
                this.callForwardViewModel = value;
            }
        }

        public DialViewModel DialViewModel
        {
            get
            {
                return this.dialViewModel;
            }
            set
            {
                this.dialViewModel = value;
            }
        }

        public ISDNViewModel IsdnViewModel
        {
            get
            {
                return this.isdnViewModel;
            }
            set
            {
                this.isdnViewModel = value;
            }
        }

        public MsnsViewModel MsnsViewModel
        {
            get
            {
                return this.msnsViewModel;
            }
            set
            {
                this.msnsViewModel = value;
            }
        }

        public NightServiceViewModel NightServiceViewModel
        {
            get
            {
                return this.nightServiceViewModel;
            }
            set
            {
                this.nightServiceViewModel = value;
            }
        }

        public SystemViewModel SystemViewModel
        {
            get
            {
                return this.systemViewModel;
            }
            set
            {
                this.systemViewModel = value;
            }
        }

        public UserDevicesViewModel UserDevicesViewModel
        {
            get
            {
                return this.userDevicesViewModel;
            }
            set
            {
                this.userDevicesViewModel = value;
            }
        }

        /// <summary>
        /// This hands out the manager's own collection, so adds and removes made here change the
        /// manager's list directly.
        /// </summary>
        public ObservableCollection<ConfigurationProfile> Profiles
        {
            get { return this.ProfileManager.Profiles; }
        }

        public ConfigurationProfile SelectedProfile
        {
            get
            {
                return this.selectedProfile;
            }
            set
            {
                // Assigning the profile that is already selected does nothing: no reload, no page
                // reinitialize, no notification.
                if (value != this.selectedProfile)
                {
                    this.selectedProfile = value;

                    // When null is assigned, for example after the last profile is deleted, only
                    // the selection is cleared and the change raised, so the pages keep their
                    // previous values.
                    if (this.selectedProfile != null)
                    {
                        // The load runs before any page's Initialize call in the loop below.
                        this.ProfileManager.LoadProfile(this.selectedProfile);

                        // Every page loads again, so it shows, and Save writes back, the selected
                        // profile's values.
                        foreach (var page in new ViewModelBase[] { this.AnswerMachinesViewModel, this.CallForwardViewModel, this.DialViewModel, this.IsdnViewModel, this.MsnsViewModel, this.NightServiceViewModel, this.SystemViewModel, this.UserDevicesViewModel })
                        {
                            page.Initialize();
                        }
                    }

                    this.OnPropertyChanged("SelectedProfile");
                }
            }
        }

        #endregion Properties

        #region Methods

        #region Public Methods

        public override void Initialize()
        {
            // With an empty list FirstOrDefault gives null, so nothing is loaded and no page is
            // initialized, but OnInitialized still runs.
            this.SelectedProfile = this.Profiles.FirstOrDefault();
            this.OnInitialized();
        }

        public AsyncOperation Save()
        {
            // With no profiles there is nothing to save into. A cancelled operation is returned,
            // so callers always get an operation back.
            if (!this.Profiles.Any())
            {
                var operation = AsyncOperation.Cancelled();
                return operation;
            }

            // Each entry is bound to the page instance held right now, so a page that was never
            // assigned makes this array fail before any save starts.
            var items = new Func<AsyncOperation>[]
            {
                this.AnswerMachinesViewModel.Save,
                this.CallForwardViewModel.Save,
                this.DialViewModel.Save,
                this.IsdnViewModel.Save,
                this.MsnsViewModel.Save,
                this.NightServiceViewModel.Save,
                this.SystemViewModel.Save,
                this.UserDevicesViewModel.Save
            };

            var operationResult = AsyncOperation.Parallel(items);

            // The profile and the list are written inside the continuation of the combined
            // operation, not directly here.
            return operationResult.ContinueWith(() =>
            {
                // The list can be non-empty while nothing is selected; in that case only the
                // profile list is written.
                if (this.selectedProfile != null)
                {
                    this.ProfileManager.SaveProfile(this.selectedProfile);
                }

                this.SaveProfiles();
            });
        }

        private void SaveProfiles()
        {
            this.ProfileManager.SaveProfiles();
        }

        /// <summary>
        /// This tests the selection, while Save tests whether the list is empty, so the two can
        /// disagree.
        /// </summary>
        public bool CanSave()
        {
            return (this.selectedProfile != null);
        }

        public void DeleteSelectedProfile()
        {
            if (this.selectedProfile != null)
            {
                LocString message = Strings.DeleteProfile;

                // The profile itself is passed to string.Format, so the text its ToString returns
                // goes into the message.
                var messageBoxResult = MessageBox.Show(string.Format(message, this.selectedProfile), Strings.DeleteConfigurationProfile, MessageBoxButton.YesNo);
                
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    this.Profiles.Remove(this.selectedProfile);
                    // The first remaining profile becomes selected, which loads it and
                    // reinitializes the pages. If the deleted profile was the last one, the
                    // selection becomes null.
                    this.SelectedProfile = this.Profiles.FirstOrDefault();
                    // The shortened list is written immediately, so a deletion is stored even if
                    // Save is never called.
                    this.SaveProfiles();
                }
            }
        }

        public bool CanDeleteSelectedProfile()
        {
            return (this.selectedProfile != null);
        }

        public void CreateNewProfile()
        {
            LocString message = Strings.PleaseEnterTheNameOfTheNewProfile;

            string value = StaticHelper.LocStringShowInputDialog(message, Strings.CreateNewProfile, string.Empty, 0, 6);

            // An empty result counts as cancel, so a blank name never creates a profile. Names are
            // not checked against existing ones, so duplicates are accepted.
            if (value == string.Empty)
            {
                return; // cancelled
            }

            var profile = new ConfigurationProfile();
            profile.Name = value;
            this.Profiles.Add(profile);
            // Selecting the new profile loads it and reinitializes the pages. The list is then
            // written at once, but page values are stored only by a later Save.
            this.SelectedProfile = profile;
            this.SaveProfiles();
        }

        #endregion Public Methods

        #endregion Methods
    }
}
