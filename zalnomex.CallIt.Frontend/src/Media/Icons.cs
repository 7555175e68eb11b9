using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Media
{
	/// <summary>
	/// Interaction logic for Icons.xaml
	/// </summary>
	public partial class Icons : UserControl
	{
		public Icons()
		{
			this.InitializeComponent();
		}
	}
}
