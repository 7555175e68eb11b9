/*
 * Code-behind for the call log edit dialog. The window creates and owns its EditCallLogViewModel.
 * It passes the call log id from LoadCallLog and the save and cancel clicks on to that view model.
 * It closes when the view model raises an "Emergency" or "Close" notification.
 */
namespace zalnomex.CallIt.Frontend.Views.Main
{
    using System;
    using System.Windows;
    using zalnomex.CallIt.Frontend.Components.Mvvm;
    using zalnomex.CallIt.Frontend.Extensions;
    using zalnomex.CallIt.Frontend.ViewModels.Main;

    /// <summary>
    /// Interaction logic for EditCallLogView.xaml
    /// </summary>
    public partial class EditCallLogView
    {
        #region Fields

        private readonly EditCallLogViewModel _viewModel;

        #endregion

        #region Constructor

        public EditCallLogView()
        {
            InitializeComponent();

            _viewModel = new EditCallLogViewModel();
            _viewModel.ViewNotified += ModelOnViewNotified;

            DataContext = _viewModel;
        }

        #endregion

        #region Events

        private void ModelOnViewNotified(object sender, ViewNotificationEventArgs viewNotificationEventArgs)
        {
            // "Emergency" closes with DialogResult true, while "Close" closes without setting it;
            // setting DialogResult is only valid on a window shown with ShowDialog.
            if (viewNotificationEventArgs.Key == "Emergency")
            {
                DialogResult = true;
                Close();
            }

            if (viewNotificationEventArgs.Key == "Close")
            {
                Close();
            }
        }

        #endregion

        #region Methods

        public void LoadCallLog(Guid callLogId)
        {
            // Callers hand in the call log id here after constructing the window, since the view
            // model exists from the constructor on.
            _viewModel.LoadCallLog(callLogId);
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            _viewModel.Save();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            _viewModel.Cancel();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Puts keyboard focus into the call log text box once the window is loaded.
            var isFocused = CallLogTextBox.Focus();
        }

        #endregion
    }
}
