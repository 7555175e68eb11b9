/*
 * Dialog for editing one call log. It creates its own EditCallLogViewModel in the constructor and
 * binds it as DataContext, and callers pass the log's Guid through LoadCallLog. The view model
 * reports its outcome through ViewNotified: Ok closes with DialogResult true, and Cancel closes
 * without setting it. On Loaded, focus goes to the notes box.
 */
using System;
using System.Windows;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend.Views.Main
{
    /// <summary>
    /// Interaktionslogik für EditCallLogView.xaml
    /// </summary>
    public partial class EditCallLogView
    {
        #region Fields (1) 

        private readonly EditCallLogViewModel ViewModel;

        #endregion Fields 

        #region Constructors (1) 

        public EditCallLogView()
        {
            this.InitializeComponent();

            ViewModel = new EditCallLogViewModel();
            ViewModel.ViewNotified += ModelOnViewNotified;
            this.DataContext = ViewModel;
        }

        #endregion Constructors 

        #region Methods (2) 

        public void LoadCallLog(Guid callLogId)
        {
            ViewModel.LoadCallLog(callLogId);
        }

        private void ModelOnViewNotified(object sender, ViewNotificationEventArgs viewNotificationEventArgs)
        {
            // Commands other than Ok and Cancel are ignored and leave the dialog open.
            if (viewNotificationEventArgs.Command == CommandKeys.Ok)
            {
                this.DialogResult = true;
                this.Close();
            }

            if (viewNotificationEventArgs.Command == CommandKeys.Cancel)
            {
                this.Close();
            }
        }

        #endregion Methods 

        #region EventHandlers (1) 

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.notesTextBox.Focus();
        }

        #endregion EventHandlers 
    }
}
