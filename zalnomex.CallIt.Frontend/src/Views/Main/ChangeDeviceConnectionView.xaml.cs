using System;
using System.ComponentModel;
using System.Windows;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Configuration;

namespace zalnomex.CallIt.Frontend.Views.Main
{
	/// <summary>
	///   Interaction logic for ChangeDeviceConnectionView.xaml
	/// </summary>
	public partial class ChangeDeviceConnectionView
	{
		#region Fields

		private readonly ChangeDeviceConnectionViewModel _viewModel;

		#endregion Fields

		#region Constructors

		/// <summary>
		///   Initializes a new instance of the <see cref="ChangeDeviceConnectionView" /> class.
		/// </summary>
		public ChangeDeviceConnectionView()
		{
			// define view model
			_viewModel = new ChangeDeviceConnectionViewModel();
			_viewModel.PropertyChanged += ModelOnPropertyChanged;

			InitializeComponent();
			Components.Mvvm.Notification.Bind(this, "Close", CloseNotification_OnNotified);

			// Runs after InitializeComponent so RootGrid and its visual states exist if this
			// raises a DeviceConnectionType change.
			_viewModel.Initialize();

			DataContext = _viewModel;
		}

		/// <summary>
		///   Gets a value indicating whether the connection has been changed.
		/// </summary>
		public bool HasConnectionChanged
		{
			get { return _viewModel.HasConnectionChanged; }
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Applies the state even when Initialize raised no DeviceConnectionType change.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// initialized visual states
			SetCurrentState();
		}

		private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			// Must match the view model's property name exactly or the layout stops following the
			// selection.
			if (propertyChangedEventArgs.PropertyName == "DeviceConnectionType")
			{
				// update visual states
				SetCurrentState();
			}
		}

		private void SetCurrentState()
		{
			switch (_viewModel.DeviceConnectionType)
			{
				case DeviceConnectionType.Local:
					VisualStateManager.GoToState(RootGrid, UsbState.Name, true);
					break;

				case DeviceConnectionType.Remote:
					VisualStateManager.GoToState(RootGrid, WifiState.Name, true);
					break;

				case DeviceConnectionType.Test:
					VisualStateManager.GoToState(RootGrid, BluetoothState.Name, true);
					break;

				default:
					// A new DeviceConnectionType value without a matching case throws here.
					throw new ArgumentOutOfRangeException();
			}
		}

		private void CloseNotification_OnNotified(object sender, Components.Mvvm.ViewNotificationEventArgs e)
		{
			// close this view => send exit event
			Close();
		}

		private void OnClosing(object sender, CancelEventArgs e)
		{
			// Every close path (button, notification, window frame) passes through Closing, so
			// saving only here covers them all.
			_viewModel.Save();
		}

		private void CloseButton_OnClick(object sender, RoutedEventArgs e)
		{
			// close this view => send exit event
			Close();
		}

		#endregion Methods
	}
}
