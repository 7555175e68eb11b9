/*
 * Code-behind for the MSN list control: builds its XAML content and holds a view model reference
 * assigned from outside.
 */
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
	public partial class MsnsView : UserControl
	{
		private MsnsViewModel _model;

		public MsnsView()
		{
			InitializeComponent();
		}

		public MsnsViewModel Model
		{
			get { return _model; }
			set
			{
				_model = value;
			}
		}
	}
}
