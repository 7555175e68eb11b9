/*
 * Manages contacts through a ContactManagerViewModel that the caller must place in DataContext.
 * Grid customisations are loaded from isolated storage at construction and saved on closing, after
 * the view model stores its app state; Loaded restores that state. Double-clicking a contact row
 * passes it to the view model's EditContact, and any close notification shuts the view.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using zalnomex.CallIt.Frontend.Components.Mvvm;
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
    /// Interaktionslogik für ContactManagerView.xaml
    /// </summary>
    public partial class ContactManagerView
    {
        #region Fields (1) 

        private ContactManagerViewModel ViewModel;

        #endregion Fields 

        #region Constructors (1) 

        public ContactManagerView()
        {
            InitializeComponent();

            // In the designer, construction stops after InitializeComponent, so isolated storage
            // is never touched there.
            if (DesignTime.IsActive) return;

            var provider = new IsolatedStorageProvider();
            ZalnomexGridViewCustomisationHelper.LoadCustomisations(provider, new[] { Localizer.Main.GridSettings });
        }

        #endregion Constructors 

        #region EventHandlers (5) 

        private void ContactManagerView_OnClosing(object sender, CancelEventArgs e)
        {
            // View model state is stored first and the grid layout second, both while the view is
            // still open.
            ViewModel.StoreW10AppState();
            var provider = new IsolatedStorageProvider();
            ZalnomexGridViewCustomisationHelper.SaveCustomisations(provider);
        }

        private void ContactManagerView_OnLoaded(object sender, RoutedEventArgs e)
        {
            DebugUtil.Trace();

            // The view does not create its view model, so a ContactManagerViewModel must already
            // be in DataContext when Loaded fires.
            ViewModel = DataContext as ContactManagerViewModel;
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

                // The row lookup runs after the cell lookup, so when both are found the row's
                // DataContext wins.
                var row = element.ParentOfType<GridViewRow>();
                if (row != null)
                {
                    Contact = row.DataContext as Contact;
                }

            }

            // Clicks whose row data is not a Contact leave Contact null, and the event stays
            // unhandled for other handlers.
            if (Contact == null) return;

            e.Handled = true;
            ViewModel.EditContact(Contact);
        }

        private void CloseNotification_OnNotified(object sender, ViewNotificationEventArgs e)
        {
            // The notification's command is not checked, so any notification closes the view.
            this.Close();
        }

        #endregion EventHandlers 
    }
}
