/*
 * Code-behind for the backup panel. The Model setter stores the view model and makes it the data
 * context for the XAML bindings. Each of the four button handlers passes its click straight to the
 * matching view model method.
 */
using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using System.Windows;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
    /// <summary>
    /// Interaction logic for BackupView.xaml
    /// </summary>
    public partial class BackupView : UserControl
    {
        private BackupViewModel _model;

        public BackupView()
        {
            InitializeComponent();
        }

        //not the best way to implement MVVM but currently the ËasiesT
        public BackupViewModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                DataContext = _model;
            }
        }

        /// <summary>
        /// The handlers call through Model, so Model must be set before any button is clicked.
        /// </summary>
        private void ChooseBackupFileButton_OnClick(object sender, RoutedEventArgs e)
        {
            Model.ChooseBackupFile();
        }

        private void BackupButton_OnClick(object sender, RoutedEventArgs e)
        {
            Model.Backup();
        }

        private void ChooseRestoreFileButton_OnClick(object sender, RoutedEventArgs e)
        {
            Model.ChooseRestoreFile();
        }

        private void RestoreButton_OnClick(object sender, RoutedEventArgs e)
        {
            Model.Restore();
        }
    }
}
