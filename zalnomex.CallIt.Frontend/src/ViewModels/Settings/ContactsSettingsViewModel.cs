/*
 * View model for the contact display options. The constructor loads ContactsSettings and copies
 * them into bindable properties and into an EnumBindingModel for the name display flags. Save
 * copies them back and passes the settings to Model.SaveSettings. The flag handler keeps the
 * surname and first-name ordering flags from both being set.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.Model;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
	public class ContactsSettingsViewModel : ViewModelBase
	{
		#region Fields
		private readonly ContactsSettings _settings;
		private readonly EnumBindingModel _nameDisplay;
		private bool _startedVisualPhoneBooksOnIncommingCall;
		private bool _showCrawledContacts;
		private bool _autoSearchPhoneNumbers;
		/// <summary>
		/// True while _nameDisplay_FlagChanged is updating the flags, so that a nested call returns
		/// at once.
		/// </summary>
		private bool _isUpdatingNameDisplayMode;
		#endregion

		#region Constructor
		public ContactsSettingsViewModel()
		{
			// Settings are loaded in the constructor, so this view model needs no Initialize call
			// before Save.
			_settings = ConfigurationManager.Current.GetSetting<ContactsSettings>();
			_nameDisplay = new EnumBindingModel();
			_nameDisplay.Set(_settings.NameDisplayMode);
			// The handler is subscribed after the initial Set, so loading the stored mode does not
			// run through it.
			_nameDisplay.FlagChanged += _nameDisplay_FlagChanged;
			OpenContactOnIncommingCall = _settings.OpenContactOnIncomingCall;
			ShowCrawledContacts = _settings.ShowCrawledContacts;
			AutoSearchPhoneNumbers = _settings.AutoSearchPhoneNumbers;
		}
		#endregion

		#region Properties
		public EnumBindingModel NameDisplayMode
		{
			get { return _nameDisplay; }
		}

		public bool OpenContactOnIncommingCall
		{
			get
			{
				return _startedVisualPhoneBooksOnIncommingCall;
			}
			set
			{
				if (value != _startedVisualPhoneBooksOnIncommingCall)
				{
					_startedVisualPhoneBooksOnIncommingCall = value;
					OnPropertyChanged("OpenContactOnIncommingCall");
				}
			}
		}

		public bool ShowCrawledContacts
		{
			get
			{
				return _showCrawledContacts;
			}
			set
			{
				if (value != _showCrawledContacts)
				{
					_showCrawledContacts = value;
					OnPropertyChanged("ShowCrawledContacts");
				}
			}
		}

		public bool AutoSearchPhoneNumbers
		{
			get
			{
				return _autoSearchPhoneNumbers;
			}
			set
			{
				if (value != _autoSearchPhoneNumbers)
				{
					_autoSearchPhoneNumbers = value;
					OnPropertyChanged("AutoSearchPhoneNumbers");
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// When one ordering flag is checked, the other is cleared. For example, checking
		/// DatSourceOrderBySurname while DatSourceOrderByFirstname is set leaves only the surname
		/// flag. Unchecking a flag changes nothing else, so both flags may end up clear.
		/// </summary>
		private void _nameDisplay_FlagChanged(object sender, EnumFlagChangedEventArgs e)
		{
			if (_isUpdatingNameDisplayMode)
				return;

			// The Set calls below change the same model, so the guard is raised before them and
			// lowered only after both checks.
			_isUpdatingNameDisplayMode = true;

			if (Equals(e.Changedflag, ContactNameDisplayMode.DatSourceOrderBySurname))
			{
				if (e.Checked)
				{
					_nameDisplay.Set(_nameDisplay.Get().UnsetFlag(ContactNameDisplayMode.DatSourceOrderByFirstname));
				}
			}

			if (Equals(e.Changedflag, ContactNameDisplayMode.DatSourceOrderByFirstname))
			{
				if (e.Checked)
					_nameDisplay.Set(_nameDisplay.Get().UnsetFlag(ContactNameDisplayMode.DatSourceOrderBySurname));
			}
			
			_isUpdatingNameDisplayMode = false;
		}

		public void Save()
		{
			// The flag model's value is cast back to the enum type that the settings store.
			_settings.NameDisplayMode = (ContactNameDisplayMode)_nameDisplay.Get();
			_settings.OpenContactOnIncomingCall = OpenContactOnIncommingCall;
			_settings.ShowCrawledContacts = ShowCrawledContacts;
			_settings.AutoSearchPhoneNumbers = AutoSearchPhoneNumbers;

			Model.SaveSettings(_settings);
		}
		#endregion
	}
}
