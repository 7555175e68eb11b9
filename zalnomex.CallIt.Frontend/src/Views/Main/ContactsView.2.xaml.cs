/*
 * Contacts grid view that loads saved grid customisations at construction, outside the designer.
 * On Loaded it binds the ContactsViewModel from the resolved MainViewModel and restores its app
 * state. Column filters get distinct values from the ZalnomexGridView, with imprecise dates and a
 * cap of 15. Double-clicking a contact row opens the contact through EditContactWorkflow rather
 * than through the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using zalnomex.CallIt.Frontend.Resources.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls;
using Telerik.Windows.Persistence.Storage;
using Contact = zalnomex.CallIt.Shared.Database.Contact;

namespace zalnomex.CallIt.Frontend.Views.Main
{
    /// <summary>
    /// Interaktionslogik für ContactsView.xaml
    /// </summary>
    public partial class ContactsView
    {
        #region Fields (1) 

        private ContactsViewModel ViewModel;

        #endregion Fields 

        #region Constructors (1) 

        public ContactsView()
        {
            InitializeComponent();

            if (DesignTime.IsActive) return;

            var provider = new IsolatedStorageProvider();
            ZalnomexGridViewCustomisationHelper.LoadCustomisations(provider, new[] { Localizer.Main.GridSettings });
        }

        #endregion Constructors 

        #region EventHandlers (3) 

        private void ContactsView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can also fire in the designer, and this check keeps MainViewModel from being
            // resolved there.
            if (DesignTime.IsActive) return;

            ViewModel = DependencyResolver.Resolve<MainViewModel>().ContactsViewModel;
            DataContext = ViewModel;
            ViewModel.RestoreW10AppState();
        }

        private void ContactsGridView_OnDistinctValuesLoading(object sender, GridViewDistinctValuesLoadingEventArgs e)
        {
            e.DistinctValuesLoadingModel = ((ZalnomexGridView)sender).GetDistinctValuesLoadingModel(e.Column, useImpreciseDates: true, maxDistinctValuesCount: 15);
        }

        private void ContactsGridView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var element = e.OriginalSource as FrameworkElement;

            Contact Contact = null;

            if (element != null)
            {
                var cell = element.ParentOfType<GridViewCell>();
                if (cell != null)
                {
                    Contact = cell.ParentRow.DataContext as Contact;
                }

                // Because the row lookup comes after the cell lookup, a found row's DataContext
                // overrides the one taken from the cell.
                var row = element.ParentOfType<GridViewRow>();
                if (row != null)
                {
                    Contact = row.DataContext as Contact;
                }
            }

            if (Contact == null) return;

            // The click is marked handled only when a contact was found, so double-clicks that hit
            // no contact stay open to other handlers.
            e.Handled = true;
            EditContactWorkflow.Instance.Execute(Contact, true);
        }

        #endregion EventHandlers 
    }
}
