/*
 * Modal window that shows a details text. Show creates it, sets the given window as its owner,
 * fills the text box and blocks until the window closes.
 */
using System.Windows;

namespace zalnomex.CallIt.Frontend.Views.Diagnostics {
	/// <summary>
	/// Interaction logic for DetailsView.xaml
	/// </summary>
	public partial class DetailsView {
		public DetailsView() {
			InitializeComponent();
		}

		public static void Show(string details, Window parent) {
			var window = new DetailsView();
			window.Owner = parent;
			window.DetailsTextBox.Text = details;
			window.ShowDialog();
		}
	}
}
