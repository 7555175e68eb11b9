/*
 * Code-behind for the contact manager window, which creates its own ContactManagerViewModel in the
 * constructor instead of taking one from the main view model. Loading fits the window to the
 * screen and initializes that view model. Double-clicking a row opens its contact, and the delete
 * button deletes the selected contacts only if the view model allows it. A "Close" notification
 * closes the window, and closing disposes the view model and saves the isolated storage provider.
 */
namespace zalnomex.CallIt.Frontend.Views.Main
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using zalnomex.CallIt.Frontend.Components.Mvvm;
    using zalnomex.CallIt.Frontend.Extensions;
    using zalnomex.CallIt.Frontend.ViewModels.Main;
    using zalnomex.CallIt.Shared;
    using zalnomex.CallIt.Shared.Database;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;
    using Telerik.Windows.Persistence.Storage;

    /// <summary>
    /// Interaktionslogik für ContactManagerView.xaml
    /// </summary>
    public partial class ContactManagerView
    {
        #region Fields

        private ContactManagerViewModel _viewModel;

        #endregion

        #region Constructor

        public ContactManagerView()
        {
            InitializeComponent();
            DataContext = new ContactManagerViewModel();
            Notification.Bind(this, "Close", CloseNotification_OnNotified);

            // In the designer the isolated-storage store is not set up, while the data context and
            // the notification binding still are.
            if (DataHelper.IsDesignerMode())
            {
                return;
            }

            var provider = new IsolatedStorageProvider();
            provider.InitializeStore(new[] { GetType().Name });
        }

        #endregion

        #region Events

        private void ContactManagerView_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.FitToScreen();

            // Reads back the view model set in the constructor; if DataContext has since been
            // replaced by another type, the as-cast gives null and Initialize throws a
            // NullReferenceException.
            _viewModel = DataContext as ContactManagerViewModel;
            _viewModel.Initialize();
        }

        /// <summary>
        /// Closes on the view model's "Close" notification.
        /// </summary>
        private void CloseNotification_OnNotified(object sender, ViewNotificationEventArgs e)
        {
            Close();
        }

        private void ContactsGridView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Contact contact = null;

            var element = e.OriginalSource as FrameworkElement;

            if (element != null)
            {
                var cell = element.ParentOfType<GridViewCell>();

                if (cell != null)
                {
                    contact = cell.ParentRow.Item as Contact;
                }

                // The row lookup runs after the cell lookup and overwrites its result, so when
                // both are found the row's item is used.
                var row = element.ParentOfType<GridViewRow>();

                if (row != null)
                {
                    contact = row.Item as Contact;
                }
            }

            // Without a contact the event is left unhandled and the view model is not called.
            if (contact == null)
            {
                return;
            }

            e.SetHandled(true);
            _viewModel.OpenContact(contact);
        }

        private void ContactsGridView_OnDistinctValuesLoading(object sender, GridViewDistinctValuesLoadingEventArgs e)
        {
            e.ItemsSource = ((ZalnomexGridView)sender).GetDistinctValues(e.Column, true, 50);
        }

        private void DeleteButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Both calls get the same SelectedItems collection; nothing is deleted when
            // CanDeleteContacts returns false.
            if (_viewModel.CanDeleteContacts(ContactsGrid.SelectedItems))
                _viewModel.DeleteContacts(ContactsGrid.SelectedItems);
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            _viewModel.Close();
        }

        private void ContactManagerView_OnClosing(object sender, CancelEventArgs e)
        {
            _viewModel.Dispose();

            // The provider saved here is whatever IsolatedStorageProvider.Current returns at
            // closing time, after the view model has been disposed.
            var provider = IsolatedStorageProvider.Current;
            provider.Save();
        }

        #endregion
    }
}
