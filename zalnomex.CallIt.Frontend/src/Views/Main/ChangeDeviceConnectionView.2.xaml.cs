/*
 * Keeps a device-connection window's layout in step with its view model's connection type by
 * switching the layout grid between three visual states. The constructor subscribes to the model's
 * PropertyChanged before calling InitializeComponent and then Initialize, so a ConnectionType
 * change raised during initialization reaches a grid that already exists. The Loaded handler
 * applies the current type once more. Both the close button and the model's close notification
 * call Close, and the closing handler saves the model's changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using zalnomex.CallIt.Frontend.Providers;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Frontend.Views.Main.Dialogs;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Views.Main
{
    public partial class ChangeDeviceConnectionView
    {
        private readonly ChangeDeviceConnectionViewModel _model;

        public ChangeDeviceConnectionView()
        {

            _model = new ChangeDeviceConnectionViewModel();

            _model.PropertyChanged += ModelOnPropertyChanged;

            InitializeComponent();

            _model.Initialize();

            DataContext = _model;
        }

        /// <summary>
        /// Exposes the model's flag so code that opened this window can read it after the window
        /// closes.
        /// </summary>
        public bool HasConnectionChanged
        {
            get
            {
                return _model.HasConnectionChanged;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            OnConnectionTypeChanged();
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only ConnectionType notifications switch the layout; every other property name is
            // ignored.
            if (string.Equals(propertyChangedEventArgs.PropertyName, ReflectionProvider.GetProperty(() => _model.ConnectionType)))
            {
                OnConnectionTypeChanged();
            }
        }

        private void OnConnectionTypeChanged()
        {
            switch (_model.ConnectionType)
            {
                case DeviceConnectionType.Micro:

                    VisualStateManager.GoToElementState(layoutGrid, "FirstVisualState", false);

                    break;

                case DeviceConnectionType.Serial:
                    
                    VisualStateManager.GoToElementState(layoutGrid, "SecondVisualState", false);

                    break;

                case DeviceConnectionType.Demo:

                    VisualStateManager.GoToElementState(layoutGrid, "ThirdVisualState", false);

                    break;

                default:

                    // Any enum value without a case lands here, so a new connection type needs its
                    // own case and visual state.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void CloseNotification_OnNotified(object sender, Components.Mvvm.ViewNotificationEventArgs e)
        {
            Close();
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // Runs on every close path, so edits are saved however the window is dismissed.
            _model.SaveChanges();
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
