namespace zalnomex.CallIt.Frontend.Views.Configuration
{
    using System.Windows.Controls;
    using zalnomex.CallIt.Frontend.ViewModels.Configuration;

    /// <summary>
    /// Interaction logic for MsnsView.xaml
    /// </summary>
    public partial class MsnsView : UserControl
    {
        #region Fields

        /// <summary>
        /// The model.
        /// </summary>
        private MsnsViewModel model;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MsnsView"/> class.
        /// </summary>
        public MsnsView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public MsnsViewModel Model
        {
            get
            {
                // Reads the field rather than DataContext, which may differ if DataContext is
                // replaced elsewhere.
                return this.model;
            }

            set
            {
                this.model = value;
                // The DockPanel and its children inherit this DataContext; a new model rebinds
                // them all, and null leaves their bindings unresolved.
                this.DataContext = this.model;
            }
        }
        #endregion
    }
}
