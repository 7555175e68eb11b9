/*
 * Backs an editor for automatic call rejection: an enable switch, two behaviour flags and a list
 * of phone numbers. Initialize reads AutomaticCallRejectionSettings from
 * ConfigurationManager.Current and copies its flags and numbers into bindable members. The flag
 * setters, AddPhoneNumber and RemovePhoneNumber then change only these copies. Save pushes the
 * flags and the number list back into the same settings object and creates its list when that is
 * null. Initialize must come before Save, because the settings field starts out null.
 */
using System.Collections.ObjectModel;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Extensions;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings.Modules
{
    public class AutomaticCallRejectionSettingsViewModel :
        ViewModelBase
    {
        /// <summary>
        /// Readonly and created once in the constructor, so bindings to PhoneNumbers keep the same
        /// instance through Initialize and later edits.
        /// </summary>
        private readonly ObservableCollection<string> _phoneNumbers;
        private bool _isEnabled;
        private bool _rejectUnkownCallers;
        private AutomaticCallRejectionSettings _automaticCallRejectionSettings;
        private bool _supressIncommingCallsViewForRejectedCalls;

        public AutomaticCallRejectionSettingsViewModel()
        {
            _phoneNumbers = new ObservableCollection<string>();
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    OnPropertyChanged( "IsEnabled" );
                }
            }
        }

        public ObservableCollection<string> PhoneNumbers
        {
            get { return _phoneNumbers; }
        }

        public bool RejectUnkownCallers
        {
            get { return _rejectUnkownCallers; }
            set
            {
                if (value != _rejectUnkownCallers)
                {
                    _rejectUnkownCallers = value;
                    OnPropertyChanged( "RejectUnkownCallers" );
                }
            }
        }

        public bool SupressIncommingCallsViewForRejectedCalls
        {
            get { return _supressIncommingCallsViewForRejectedCalls; }
            set
            {
                if (value != _supressIncommingCallsViewForRejectedCalls)
                {
                    _supressIncommingCallsViewForRejectedCalls = value;
                    OnPropertyChanged( "SupressIncommingCallsViewForRejectedCalls" );
                }
            }
        }

        public void AddPhoneNumber(string phoneNumber)
        {
            // Null, empty or whitespace-only input is ignored, so no blank entry reaches the list.
            if (string.IsNullOrWhiteSpace( phoneNumber ))
            {
                return;
            }
            // The module compares normalized callers with the list as stored.
            _phoneNumbers.Add( zalnomex.CallIt.Shared.DependencyResolver.Resolve<zalnomex.CallIt.Shared.IPhoneNumberNormalizer>().Normalize( phoneNumber ) );
        }

        /// <summary>
        /// Acts as a guard for removal. It rejects only blank selections and does not check whether
        /// the number is in the list.
        /// </summary>
        public bool CanRemovePhoneNumber(string phoneNumber)
        {
            return string.IsNullOrWhiteSpace( phoneNumber ) == false;
        }

        public override void Initialize()
        {
            _automaticCallRejectionSettings = ConfigurationManager.Current.GetSetting<AutomaticCallRejectionSettings>();

            IsEnabled = _automaticCallRejectionSettings.IsEnabled;
            RejectUnkownCallers = _automaticCallRejectionSettings.RejectUnkownCallers;
            SupressIncommingCallsViewForRejectedCalls = _automaticCallRejectionSettings
                .SupressIncommingCallsViewForRejectedCalls;

            // If the stored list is null, the editable collection stays as it is and AddRange is
            // not called on a null source.
            if (_automaticCallRejectionSettings.PhoneNumbers != null)
            {
                _phoneNumbers.AddRange( _automaticCallRejectionSettings.PhoneNumbers, true );
            }
        }

        public void RemovePhoneNumber(string phoneNumber)
        {
            // Removes the first equal entry. A number that is not in the list leaves it unchanged,
            // because ObservableCollection.Remove then just returns false.
            _phoneNumbers.Remove( phoneNumber );
        }

        public void Save()
        {
            // Throws if Initialize has not run, because the settings field is still null.
            _automaticCallRejectionSettings.IsEnabled = IsEnabled;
            _automaticCallRejectionSettings.RejectUnkownCallers = RejectUnkownCallers;
            _automaticCallRejectionSettings.SupressIncommingCallsViewForRejectedCalls =
                SupressIncommingCallsViewForRejectedCalls;

            // A null stored list is replaced by a new one, so the edited numbers are kept.
            if (_automaticCallRejectionSettings.PhoneNumbers == null)
            {
                _automaticCallRejectionSettings.PhoneNumbers = new System.Collections.Generic.List<string>();
            }
            _automaticCallRejectionSettings.PhoneNumbers.AddRange( _phoneNumbers, true );
        }
    }
}
