/*
 * Code-behind for the call-forward control: setting Model stores the view model and makes it the
 * DataContext, so the XAML bindings read from it.
 */
using System.Windows.Controls;
using NLog;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
	public partial class CallForwardView : UserControl
	{
		private CallForwardViewModel _model;

		public CallForwardView()
		{
			InitializeComponent();
		}

		public CallForwardViewModel Model
		{
			get { return _model; }
			set
			{
				_model = value;
				DataContext = _model;
			}
		}
	}
}
