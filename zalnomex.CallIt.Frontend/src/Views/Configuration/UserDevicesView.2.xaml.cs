/*
 * Code-behind for the user-devices control: builds its XAML content and keeps the view model
 * assigned through Model for later reads.
 */
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
	public partial class UserDevicesView : UserControl
	{
		private UserDevicesViewModel _model;

		public UserDevicesView()
		{
			InitializeComponent();
		}

		public UserDevicesViewModel Model
		{
			get { return _model; }
			set
			{
				_model = value;
			}
		}
	}
}
