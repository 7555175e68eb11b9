/*
 * Edits quick call forward entries for each analog MSN, plus the list of numbers the incoming
 * calls view can deflect calls to. DisplayLoadedSettings builds the rows from the device
 * configurator's analog MSNs and the stored QuickCallForwardSettings, fills the deflect list and
 * sets IsLoaded; Initialize does nothing. Save acts only once IsLoaded is true, so nothing is
 * written back before the rows have been built.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Components.Services.SettingsService;
using zalnomex.CallIt.Frontend.Components.Services.VoIpDeviceController;
using zalnomex.CallIt.Frontend.Extensions;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
	/// <summary>
	/// Represents the "Quick call forwards" settings view
	/// </summary>
	public class QuickCallForwardSettingsViewModel : ViewModelBase
	{
		#region fields

		private readonly ObservableCollection<QuickCallForwardSetting> _settings;
		private readonly ObservableCollection<string> _incommingCallsViewDeflectCallToNumbers;
		/// <summary>
		/// Guards Save so that a view whose rows were never built cannot clear the stored quick
		/// call forward settings.
		/// </summary>
		private bool _isLoaded;

		#endregion

		#region c'tors

		public QuickCallForwardSettingsViewModel()
		{
			_settings = new ObservableCollection<QuickCallForwardSetting>();
			_incommingCallsViewDeflectCallToNumbers = new ObservableCollection<string>();
		}

		#endregion

		#region ViewModel interface

		public ObservableCollection<string> IncommingCallsViewDeflectCallToNumbers
		{
			get { return _incommingCallsViewDeflectCallToNumbers; }
		}

		public bool IsLoaded
		{
			get { return _isLoaded; }
			set
			{
				if (value != _isLoaded)
				{
					_isLoaded = value;
					OnPropertyChanged("IsLoaded");
				}
			}
		}

		public ObservableCollection<QuickCallForwardSetting> Settings
		{
			get { return _settings; }
		}

		public override void Initialize()
		{
		}

		public void Save()
		{
			if (_isLoaded == false)
			{
				return;
			}

			var quickCallForwardSettings = SettingsService.Instance().GetSetting<QuickCallForwardSettings>();
			// The stored list is rebuilt from scratch from enabled rows only, so a disabled row is
			// dropped and reappears as a fresh default item on the next DisplayLoadedSettings.
			quickCallForwardSettings.Clear();

			foreach (QuickCallForwardSetting currentSetting in _settings.Where(d => d.IsEnabled))
			{
				quickCallForwardSettings.Add(currentSetting);
			}

			var incommingCallsViewSetting = SettingsService.Instance().GetSetting<IncommingCallsViewSettings>();

			incommingCallsViewSetting.DeflectCallToNumbers.AddRange(_incommingCallsViewDeflectCallToNumbers, true);
		}

		private void DisplayLoadedSettings()
		{
			// Clearing first avoids duplicate rows when the settings are displayed again.
			_settings.Clear();

			var quickCallForwardSettings = SettingsService.Instance().GetSetting<QuickCallForwardSettings>();

			// MSNs without a phone number get no rows; each remaining MSN gets one row per
			// QuickCallForwardMode value, e.g. two MSNs with an enum of N values give 2N rows.
			foreach (MsnConfiguration currentMsn in VoIpDeviceConfigurator.Instance().AnalogMsns.Where(d => (d.PhoneNumber.IsNullOrEmpty() == false)))
			{
				foreach (var caller in Enum.GetValues(typeof (QuickCallForwardMode)).OfType<QuickCallForwardMode>())
				{
					// A stored entry is matched on both the original number and the mode and is
					// reused as is; otherwise a new item is created for that pair.
					QuickCallForwardSetting settingItem =
						quickCallForwardSettings.FirstOrDefault(
							d => (d.OriginalPhoneNumber == currentMsn.PhoneNumber) && (d.Mode == caller));

					if (settingItem == null)
					{
						settingItem = new QuickCallForwardSetting();

						settingItem.OriginalPhoneNumber = currentMsn.PhoneNumber;
						settingItem.Mode = caller;
					}

					// Set on reused entries too, so a renamed MSN shows its current name.
					settingItem.FriendlyName = currentMsn.Name;

					_settings.Add(settingItem);
				}
			}

			var incommingCallsViewSetting = SettingsService.Instance().GetSetting<IncommingCallsViewSettings>();
			_incommingCallsViewDeflectCallToNumbers.AddRange(incommingCallsViewSetting.DeflectCallToNumbers, true);

			IsLoaded = true;
		}

		public void AddIncommingCallsViewDeflectCallToNumber(string phoneNumber)
		{
			if (phoneNumber.IsNullOrEmpty())
			{
				return;
			}

			_incommingCallsViewDeflectCallToNumbers.Add(phoneNumber);
		}

		public bool CanRemoveIncommingCallsViewDeflectCallToNumber(string phoneNumber)
		{
			return (phoneNumber.IsNullOrEmpty() == false);
		}

		public void RemoveIncommingCallsViewDeflectCallToNumber(string phoneNumber)
		{
			bool removeResult = _incommingCallsViewDeflectCallToNumbers.Remove(phoneNumber);
		}

		#endregion
	}
}
