/*
 * Code-behind for the call log screen, which wires grid and button events to the CallLogViewModel
 * taken from the resolved MainViewModel. The view model is fetched and set as DataContext only in
 * the Loaded handler, and every handler below calls into it, so they depend on Loaded having run
 * first. Double-clicks open the clicked entry, while delete and journal actions pass the grid's
 * current selection through a Can check before acting.
 */
using System.Windows;
using System.Windows.Input;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Frontend.Views.Main;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Database;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Persistence.Extensions;
using Telerik.Windows.Persistence.Storage;

namespace zalnomex.CallIt.Frontend.Views.Main
{
    public partial class CallLogView
    {
        private CallLogViewModel viewModel;

        public CallLogView()
        {
            InitializeComponent();

            // Creates an isolated storage provider and loads state saved under the "CallLogView"
            // key.
            var persistenceProvider = new IsolatedStorageProvider();
            persistenceProvider.LoadFromStorage("CallLogView");
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            viewModel = DependencyResolver.Resolve<MainViewModel>().CallLogViewModel;
            DataContext = viewModel;

            viewModel.Initialize();

            // The permission button stays visible only when the security context reports an
            // information center.
            if (!SecurityContextProvider.Instance().IsInformationCenter)
            {
                PermissionButton.Visibility = Visibility.Collapsed;
            }

            if (CallIt.Configuration.Configuration.DeviceConnectionType == CallIt.Configuration.DeviceConnectionType.ClickToLan)
            {
                DeviceCheckBox.Visibility = Visibility.Collapsed;
            }
        }

        private void CallLogsGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CallLog selectedCallLog = null;

            // Searches upward from the clicked element. The row lookup runs after the cell lookup,
            // so the row's CallLog wins when both are found. Clicks outside any row, such as on a
            // header, leave the result null.
            if (e.OriginalSource is FrameworkElement fe)
            {
                GridViewCell clickedCell = fe.ParentOfType<GridViewCell>();
                if (clickedCell != null)
                {
                    selectedCallLog = clickedCell.ParentRow.DataContext as CallLog;
                }

                GridViewRow clickedRow = fe.ParentOfType<GridViewRow>();
                if (clickedRow != null)
                {
                    selectedCallLog = clickedRow.DataContext as CallLog;
                }
            }

            // The event stays unhandled when no entry was hit, so the grid's default double-click
            // behavior still runs.
            if (selectedCallLog == null)
            {
                return;
            }

            e.Handled = true;
            viewModel.OpenEntry(selectedCallLog);
        }

        private void FilterButton_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.ReloadEntries();
        }

        private void DeleteButton_OnClick(object sender, RoutedEventArgs e)
        {
            // When the check fails, nothing is deleted.
            if (viewModel.CanDeleteEntries(CallLogsGrid.SelectedItems))
                viewModel.DeleteEntries(CallLogsGrid.SelectedItems);
        }

        private void PurgeButton_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.PurgeCallLog();
        }

        private void JournalButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (viewModel.CanAddEntriesToOutlookJournal(CallLogsGrid.SelectedItems))
                viewModel.AddEntriesToOutlookJournal(CallLogsGrid.SelectedItems);
        }

        private void CallLogsGridView_OnDistinctValuesLoading(object sender, GridViewDistinctValuesLoadingEventArgs e)
        {
            // The sender must be a ZalnomexGridView or the cast throws.
            e.ListOfValues = GridViewExtensions.FilterListOfValues((ZalnomexGridView) sender, e.ListOfValues, true, 15);
        }
    }
}
