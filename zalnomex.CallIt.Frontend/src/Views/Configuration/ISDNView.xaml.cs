using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
    /// <summary>
    /// Interaction logic for ISDNView.xaml
    /// </summary>
    public partial class ISDNView : UserControl
    {
        private ISDNViewModel _model;

        public ISDNView()
        {
            InitializeComponent();
        }

        //not the best way to implement MVVM but currently the ËasiesT
        public ISDNViewModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                // The view's bindings resolve against DataContext, so setting Model is what
                // connects them; assigning null unbinds the view.
                DataContext = _model;
            }
        }
    }
}
