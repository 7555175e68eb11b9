/*
 * Code-behind for the call-back list. The constructor prepares an isolated-storage store named
 * after the view's type. On load, the view takes the CallBackViewModel from the shared main view
 * model as its data context and initializes it.
 */
namespace zalnomex.CallIt.Frontend.Views.Main
{
    using System.Windows;
    using System.Windows.Controls;
    using zalnomex.CallIt.Frontend.Extensions;
    using zalnomex.CallIt.Frontend.ViewModels.Main;
    using zalnomex.CallIt.Shared;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;
    using Telerik.Windows.Persistence.Storage;

    /// <summary>
    /// Interaktionslogik für CallBackView.xaml
    /// </summary>
    public partial class CallBackView
    {
        #region Fields

        private CallBackViewModel _viewModel;

        #endregion

        #region Constructor

        public CallBackView()
        {
            InitializeComponent();

            IsolatedStorageProvider provider = new IsolatedStorageProvider();
            provider.InitializeStore(new[] { GetType().Name });
        }

        #endregion

        #region Events

        private void CallLogView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded event, so Initialize is called again each time the view is
            // loaded; DataContext is set first so bindings already see the view model.
            _viewModel = DependencyResolver.Resolve<MainViewModel>().CallBackViewModel;
            DataContext = _viewModel;
            _viewModel.Initialize();
        }

        private void CallBackGridView_OnDistinctValuesLoading(object sender, GridViewDistinctValuesLoadingEventArgs e)
        {
            // The sender is cast directly, so this handler works only on a ZalnomexGridView; any
            // other grid raises an InvalidCastException.
            e.ItemsSource = ((ZalnomexGridView)sender).GetDistinctValues(e.Column, true, 50);
        }

        #endregion
    }
}
