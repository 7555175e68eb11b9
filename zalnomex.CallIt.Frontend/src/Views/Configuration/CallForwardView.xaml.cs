/*
 * Holds the call-forward configuration view model and makes it the control's data context, so the
 * XAML bindings resolve against whatever model is assigned.
 */
using System.Windows;
using System.Windows.Controls;

using NLog;
using zalnomex.CallIt.Tapi;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Tapi;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
	/// <summary>
	/// Interaction logic for CallForwardView.xaml
	/// </summary>
	public partial class CallForwardView : UserControl
	{
		CallForwardViewModel model;

		public CallForwardView()
		{
			this.InitializeComponent();
		}

		public CallForwardViewModel Model
		{
			get
			{
				return model;
			}
			set
			{
				model = value;
				// The model field and DataContext change together here; setting DataContext
				// elsewhere would leave Model returning the old object.
				base.DataContext = model;
			}
		}
	}
}
