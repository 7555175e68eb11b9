/*
 * Hosts the call-back grid. The constructor restores saved grid customisations from isolated
 * storage. The Loaded handler takes the CallBackViewModel from the resolved MainViewModel, binds
 * it as DataContext and restores its app state. Column filter lists are built by the grid itself,
 * with imprecise dates and at most 15 values.
 */
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.Resources.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls;
using Telerik.Windows.Persistence.Storage;

namespace zalnomex.CallIt.Frontend.Views.Main
{
    /// <summary>
    /// Interaktionslogik für CallBackView.xaml
    /// </summary>
    public partial class CallBackView : UserControl
    {
        #region Fields (1) 

        private CallBackViewModel ViewModel;

        #endregion Fields 

        #region Constructors (1) 

        public CallBackView()
        {
            InitializeComponent();

            var provider = new IsolatedStorageProvider();
            ZalnomexGridViewCustomisationHelper.LoadCustomisations(provider, new[] { Localizer.Main.GridSettings });
        }

        #endregion Constructors 

        #region EventHandlers (2) 

        private void CallBackGridView_OnDistinctValuesLoading(object sender, GridViewDistinctValuesLoadingEventArgs e)
        {
            // The cast assumes the sender is a ZalnomexGridView and throws if this handler is
            // wired to any other grid type.
            e.DistinctValuesLoadingModel = ((ZalnomexGridView)sender).GetDistinctValuesLoadingModel(e.Column, useImpreciseDates: true, maxDistinctValuesCount: 15);
        }

        private void CallLogView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The view model is taken from the resolved MainViewModel rather than created here,
            // and its app state is restored only after it is bound.
            ViewModel = DependencyResolver.Resolve<MainViewModel>().CallBackViewModel;
            DataContext = ViewModel;
            ViewModel.RestoreW10AppState();
        }

        #endregion EventHandlers 
    }
}
