/*
 * Lets the user edit automatic call rejection: an on/off switch, rejecting unknown callers, hiding
 * the incoming calls view for rejected calls, and a list of phone numbers. Initialize loads all
 * four from the AutomaticCallRejectionSettings object of the SettingsService singleton and keeps
 * that object. The add and remove methods change only the local observable list. Save writes the
 * flags and the list back into the held object, so Initialize must run before Save, since Save
 * dereferences that object.
 */
using System.Collections.ObjectModel;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Components.Services.SettingsService;
using zalnomex.CallIt.Frontend.Extensions;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings.Modules
{
	public class AutomaticCallRejectionSettingsViewModel : ViewModelBase
	{
		#region fields

		/// <summary>
		/// Readonly so bindings to PhoneNumbers keep the same instance; Initialize and the add and
		/// remove methods change its contents in place.
		/// </summary>
		private readonly ObservableCollection<string> _phoneNumbers;

		private bool _isEnabled;
		private bool _rejectUnkownCallers;
		private AutomaticCallRejectionSettings _settings;
		private bool _supressIncommingCallsViewForRejectedCalls;

		#endregion

		#region c'tors

		public AutomaticCallRejectionSettingsViewModel()
		{
			_phoneNumbers = new ObservableCollection<string>();
		}

		#endregion

		#region ViewModel interface

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				if (value != _isEnabled)
				{
					_isEnabled = value;
					OnPropertyChanged("IsEnabled");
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
					OnPropertyChanged("RejectUnkownCallers");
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
					OnPropertyChanged("SupressIncommingCallsViewForRejectedCalls");
				}
			}
		}

		public void AddPhoneNumber(string phoneNumber)
		{
			// Null or empty input is ignored; there is no check for a number already in the list,
			// so it is added again.
			if (phoneNumber.IsNullOrEmpty())
			{
				return;
			}

			_phoneNumbers.Add(phoneNumber);
		}

		public bool CanRemovePhoneNumber(string phoneNumber)
		{
			// True for any non-empty text; whether the number is in the list is not checked.
			return (phoneNumber.IsNullOrEmpty() == false);
		}

		public override void Initialize()
		{
			_settings =
				SettingsService.Instance().GetSetting<AutomaticCallRejectionSettings>();
			IsEnabled = _settings.IsEnabled;
			RejectUnkownCallers = _settings.RejectUnkownCallers;
			SupressIncommingCallsViewForRejectedCalls = _settings.SupressIncommingCallsViewForRejectedCalls;
			_phoneNumbers.AddRange(_settings.PhoneNumbers, true);
		}

		public void RemovePhoneNumber(string phoneNumber)
		{
			// Removes the first equal entry; a number not in the list leaves the collection
			// unchanged.
			bool result = _phoneNumbers.Remove(phoneNumber);
		}

		public void Save()
		{
			_settings.IsEnabled = IsEnabled;
			_settings.RejectUnkownCallers = RejectUnkownCallers;
			_settings.SupressIncommingCallsViewForRejectedCalls = SupressIncommingCallsViewForRejectedCalls;
			_settings.PhoneNumbers.AddRange(_phoneNumbers, true);
		}

		#endregion
	}
}
