/*
 * Code-behind for the settings window: it builds and initializes its own SettingsViewModel as data
 * context, closes on a view notification, and on load activates itself and hides the device tab in
 * USB mode.
 */
using System.Reflection;
using System.Windows;
using NLog;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.ViewModels.Settings;
using zalnomex.CallIt.Shared;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
	/// <summary>
	/// Interaction logic for SettingsView.xaml
	/// </summary>
	public partial class SettingsView : Window
	{
		#region Fields

		private static readonly Logger logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.FullName);
		private readonly SettingsViewModel _vm = new SettingsViewModel();

		#endregion


		#region Constructor

		public SettingsView ()
        {
			this._vm.InitializeViewModel();

			// The data context is set before InitializeComponent, so bindings created from the
			// markup already see the initialized view model.
			this.DataContext = this._vm;

			InitializeComponent();
        }

		#endregion



		#region Properties
		
		/// <summary>
		/// Passes straight through to the view model's CloseOnSave flag.
		/// </summary>
		public bool ShowNoticeOnSave
		{
			get { return this._vm.CloseOnSave; }
			set { this._vm.CloseOnSave = value; }
		}

		#endregion


		#region Events handlers

		private void CloseNotification_OnNotified (object sender, ViewNotificationEventArgs e)
		{
			this.Close();
		}


		private void SettingsView_OnLoaded (object sender, RoutedEventArgs e)
		{
			this.Activate();

			if (logger.IsTraceEnabled)
			{
				logger.Trace("Window was loaded");
			}

			if (App.CommunicationMode == DeviceConnectionType.USB)
			{
				this.DeviceTab.Visibility = Visibility.Collapsed;
			}
		} 

		#endregion
	}
}
