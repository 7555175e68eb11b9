/*
 * Code-behind for the contacts list, which uses the ContactsViewModel from the shared main view
 * model as its data context. Double-clicking a row opens the contact through
 * ContactManager.Current. Right-clicking builds a menu from the selected contact's numbers plus a
 * map entry. The grid's distinct-value lists come from ZalnomexGridView. In designer mode both the
 * isolated-storage setup and the view-model lookup are skipped.
 */
namespace zalnomex.CallIt.Frontend.Views.Main
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using zalnomex.CallIt.Frontend.Extensions;
    using zalnomex.CallIt.Frontend.Model;
    using zalnomex.CallIt.Frontend.ViewModels.Main;
    using zalnomex.CallIt.Shared;
    using zalnomex.CallIt.Shared.Database;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;
    using Telerik.Windows.Persistence.Storage;

    /// <summary>
    /// Interaktionslogik für ContactsView.xaml
    /// </summary>
    public partial class ContactsView
    {
        #region Fields

        private ContactsViewModel _viewModel;

        #endregion

        #region Constructor

        public ContactsView()
        {
            InitializeComponent();

            if (DataHelper.IsDesignerMode())
            {
                return;
            }

            var provider = new IsolatedStorageProvider();
            provider.InitializeStore(new[] { GetType().Name });
        }

        #endregion

        #region Events

        private void ContactsView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // At design time the view gets no data context and nothing is resolved or initialized.
            if (DataHelper.IsDesignerMode())
            {
                return;
            }

            _viewModel = DependencyResolver.Resolve<MainViewModel>().ContactsViewModel;
            DataContext = _viewModel;
            _viewModel.Initialize();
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

                // The row lookup overwrites the cell result, so the row's item wins when both are
                // found; a click outside any row leaves contact null and the event unhandled.
                var row = element.ParentOfType<GridViewRow>();

                if (row != null)
                {
                    contact = row.Item as Contact;
                }
            }

            if (contact == null)
            {
                return;
            }

            e.SetHandled(true);
            // Opens through the shared ContactManager rather than through the view model, passing
            // false as it stands.
            ContactManager.Current.OpenContact(contact, false);
        }

        /// <summary>
        /// The selected contact's menu: one entry per number (calls it) and the map of its address.
        /// </summary>
        private void ContactsGrid_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var contact = ContactsGrid.SelectedItem as Contact;
            // Handled is set before the null check, so the control's own context menu is
            // suppressed even when no contact is selected and no menu appears at all.
            e.Handled = true;
            if (contact == null)
            {
                return;
            }

            // A new menu is built on every opening from the selected contact, not the row under
            // the pointer; for a contact with two numbers it holds three entries: both numbers in
            // list order, then "Karte".
            var menu = new ContextMenu { PlacementTarget = ContactsGrid };
            foreach (var phoneNumber in contact.PhoneNumbers)
            {
                // Per-iteration copy captured by each Click lambda, so every entry calls its own
                // number.
                var number = phoneNumber;
                var item = new MenuItem { Header = number.Number };
                item.Click += (s, a) => _viewModel.Call(number);
                menu.Items.Add(item);
            }
            var maps = new MenuItem { Header = "Karte" };
            maps.Click += (s, a) => _viewModel.OpenMaps(contact);
            menu.Items.Add(maps);
            menu.IsOpen = true;
        }

        private void ContactsGridView_OnDistinctValuesLoading(object sender, GridViewDistinctValuesLoadingEventArgs e)
        {
            // Cast as in the other views: the handler must be attached to a ZalnomexGridView.
            e.ItemsSource = ((ZalnomexGridView)sender).GetDistinctValues(e.Column, true, 50);
        }

        #endregion
    }
}
