using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Diagnostics;
using zalnomex.CallIt.Shared;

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
			// Initialize runs in the constructor, after the DataContext is set and before the
			// window is shown.
			_model.Initialize();
		}

		private void SystemDiagnosticView_OnLoaded(object sender, RoutedEventArgs e)
		{
			_model.StartDiagnostics();
		}

		/// <summary>
		/// The template gives each Details button its item as DataContext. Other senders, or items
		/// that are not a SystemDiagnostic, are ignored.
		/// </summary>
		private void DetailsButton_OnClick(object sender, RoutedEventArgs e)
		{
			var button = sender as Button;
			if (button == null) return;

			var diagnostic = button.DataContext as SystemDiagnostic;
			if (diagnostic == null) return;

			DetailsView.Show(diagnostic.Result, this);
		}

		private void StartButton_OnClick(object sender, RoutedEventArgs e)
		{
			if (_model.CanStartDiagnostics())
				_model.StartDiagnostics();
		}

		private void CloseButton_OnClick(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
