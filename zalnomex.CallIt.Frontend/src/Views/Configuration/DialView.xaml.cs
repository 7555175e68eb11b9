using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
    /// <summary>
    /// Interaction logic for DialView.xaml
    /// </summary>
    public partial class DialView : UserControl
    {
        private DialViewModel _model;

        public DialView()
        {
            InitializeComponent();
        }

        //not the best way to implement MVVM but currently the ËasiesT
        public DialViewModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                // Assigning Model also sets DataContext, which every binding in the view resolves
                // against; null leaves the view unbound.
                DataContext = _model;
            }
        }
    }
}
