/*
 * Backs a profile management view by exposing the profiles held by a ProfileManager, tracking
 * which one is selected and passing each new non-null selection to the manager. Eight settings
 * view models are supplied from outside through properties, and Save passes their Save methods to
 * one combined AsyncOperation that reloads the selected profile when it finishes. Deleting asks
 * for confirmation in a message box, and creating asks for a name in an input box. Both end by
 * assigning SelectedProfile, so the manager and any bindings follow the change. ProfileManager
 * must be assigned before these members are used, because the code dereferences it without a null
 * check.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.VisualBasic;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Profiles;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.ViewModels.Profiles
{
    public class ProfileManagerViewModel : ViewModelBase
    {
        private ConfigurationProfile _selectedProfile;
        /// <summary>
        /// Starts as null. Profiles, a non-null selection, Save and CreateNewProfile all
        /// dereference it, so it must be assigned first.
        /// </summary>
        private ProfileManager _profileManager = null;
        private AnswerMachinesViewModel _answerMachinesViewModel;
        private CallForwardViewModel _callForwardViewModel;
        private DialViewModel _dialViewModel;
        private ISDNViewModel _isdnViewModel;
        private MsnsViewModel _msnsViewModel;
        private NightServiceViewModel _nightServiceViewModel;
        private SystemViewModel _systemViewModel;
        private UserDevicesViewModel _userDevicesViewModel;

        public ProfileManagerViewModel()
        {
        }

        public ProfileManager ProfileManager
        {
            get { return _profileManager; }
            set { _profileManager = value; }
        }

        public AnswerMachinesViewModel AnswerMachinesViewModel
        {
            get { return _answerMachinesViewModel; }
            set { _answerMachinesViewModel = value; }
        }

        public CallForwardViewModel CallForwardViewModel
        {
            get { return _callForwardViewModel; }
            set { _callForwardViewModel = value; }
        }

        public DialViewModel DialViewModel
        {
            get { return _dialViewModel; }
            set { _dialViewModel = value; }
        }

        public ISDNViewModel IsdnViewModel
        {
            get { return _isdnViewModel; }
            set { _isdnViewModel = value; }
        }

        public MsnsViewModel MsnsViewModel
        {
            get { return _msnsViewModel; }
            set { _msnsViewModel = value; }
        }

        public NightServiceViewModel NightServiceViewModel
        {
            get { return _nightServiceViewModel; }
            set { _nightServiceViewModel = value; }
        }

        public SystemViewModel SystemViewModel
        {
            get { return _systemViewModel; }
            set { _systemViewModel = value; }
        }

        public UserDevicesViewModel UserDevicesViewModel
        {
            get { return _userDevicesViewModel; }
            set { _userDevicesViewModel = value; }
        }

        /// <summary>
        /// The manager is asked for the collection on every read, so the Add and Remove calls below
        /// act on whatever collection GetProfiles returns.
        /// </summary>
        public ObservableCollection<ConfigurationProfile> Profiles
        {
            get { return ProfileManager.GetProfiles(); }
        }

        public ConfigurationProfile SelectedProfile
        {
            get { return _selectedProfile; }
            set
            {
                // Assigning the current profile again does nothing, so neither Select nor the
                // notification runs twice. Assigning null clears the selection without telling the
                // manager but still raises the notification.
                if (value != _selectedProfile)
                {
                    _selectedProfile = value;

                    if (_selectedProfile != null)
                    {
                        ProfileManager.Select(_selectedProfile);
                    }

                    NotifyPropertyChanged(() => SelectedProfile);
                }
            }
        }

        public override void Initialize()
        {
            
        }

        public AsyncOperation Save()
        {
            // With no profiles there is nothing to save, so an already successful operation is
            // returned. OnSaveFinished is still attached to it, so both branches end the same way.
            if (!Profiles.Any())
            {
                AsyncOperation saveOperation = AsyncOperation.Success;
                AssignSaveOperation(saveOperation);
                return saveOperation;
            }
            else
            {
                // The eight Save methods are passed in this fixed order, so every settings view
                // model must be assigned before Save runs while profiles exist.
                var seqOperation = Utilities.SequentialExec(
                    AnswerMachinesViewModel.Save,
                    CallForwardViewModel.Save,
                    DialViewModel.Save,
                    IsdnViewModel.Save,
                    MsnsViewModel.Save,
                    NightServiceViewModel.Save,
                    SystemViewModel.Save,
                    UserDevicesViewModel.Save);

                AsyncOperation saveOperation = seqOperation;

                AssignSaveOperation(saveOperation);

                return saveOperation;
            }
        }

        private void AssignSaveOperation(AsyncOperation saveOperation)
        {
            // The reload callback is attached before the operation is handed back, so callers
            // receive an operation that already carries it.
            saveOperation.RunWhenFinished(OnSaveFinished);
        }

        private void OnSaveFinished()
        {
            // If the selection was cleared before the save finished, nothing is reloaded.
            if (_selectedProfile != null)
            {
                ProfileManager.Reload(_selectedProfile);
            }
        }

        /// <summary>
        /// Saving is allowed only when a profile is selected, although Save itself also runs
        /// without a selection.
        /// </summary>
        public bool CanSave()
        {
            return _selectedProfile != null;
        }

        // Deletes the selected profile
        public void DeleteSelectedProfile()
        {
            if (_selectedProfile == null)
            {
                return;
            }

            LocString confirmation = UXLocalization.WinFrmDeleteProfileConfirmBody;
            string confirmationText = confirmation.Format(_selectedProfile.Name);

            LocString confirmationTitle = UXLocalization.WinFrmDeleteProfileConfirmTitle;

            var result = MessageBox.Show(confirmationText, confirmationTitle.ToString(),
                MessageBoxButton.YesNoCancel);

            // Any answer but Yes (No, Cancel or closing the box) returns early. On Yes the profile
            // is removed from Profiles and the first remaining one is selected: deleting A from
            // [A, B] selects B. Deleting the last profile sets the selection to null, skips
            // ProfileManager.Select and turns both Can methods false.
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // Remove the profile
            var removed = Profiles.Remove(_selectedProfile);

            // Select the first item
            SelectedProfile = Profiles.FirstOrDefault();
        }

        public bool CanDeleteSelectedProfile()
        {
            return _selectedProfile != null;
        }

        // Creates a new profile
        public void CreateNewProfile()
        {
            LocString name = UXLocalization.WinFrmCreateNewProfileBody;
            string prompt = name.ToString();

            LocString title = UXLocalization.WinFrmProfileNameBody;

            var profileName = Interaction.InputBox(prompt, title.ToString(), "", -1, -1);

            // InputBox returns an empty string when the user cancels or clears the text, and that
            // case creates nothing. A name made only of spaces still passes this check.
            if (profileName != string.Empty)
            {
                // The profile is named and added to Profiles before it is selected, so Select
                // receives a named profile that is already in the list.
                var newProfile = ProfileManager.CreateNewProfile();
                newProfile.Name = profileName;

                Profiles.Add(newProfile);
                // Select the profile
                SelectedProfile = newProfile;
            }
        }
    }
}
