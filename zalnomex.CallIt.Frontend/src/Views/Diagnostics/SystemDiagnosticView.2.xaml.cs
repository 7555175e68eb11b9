/*
 * Diagnostics window that resolves its view model through the dependency resolver, binds it as
 * data context and initializes it during construction. A Details button shows the details of the
 * SystemDiagnostic it is bound to in a message box owned by this window. The Close button closes
 * the window.
 */
using zalnomex.CallIt.Frontend.ViewModels.Diagnostics;
using zalnomex.CallIt.Shared;
using System.Windows;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Diagnostics
{
    /// <summary>
    /// Interaction logic for SystemDiagnosticView.xaml
    /// </summary>
    public partial class SystemDiagnosticView : Window
    {
        private readonly SystemDiagnosticViewModel _model;

        public SystemDiagnosticView()
        {
            InitializeComponent();

            _model = DependencyResolver.Resolve<SystemDiagnosticViewModel>();

            DataContext = _model;

            _model.Initialize();
        }

        private void SystemDiagnosticView_OnLoaded(object sender, RoutedEventArgs e)
        {}

        private void DetailsButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Returns without doing anything when the sender is not a Button or its data context
            // is not a SystemDiagnostic.
            var button = sender as Button;

            if (button == null)
            {
                return;
            }

            var diagnostic = button.DataContext as SystemDiagnostic;

            if (diagnostic == null)
            {
                return;
            }

            diagnostic.Details.ShowMessageBox(this);
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
