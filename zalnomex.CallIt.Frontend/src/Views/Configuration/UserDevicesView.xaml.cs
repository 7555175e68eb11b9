namespace zalnomex.CallIt.Frontend.Views.Configuration
{
    using System.Windows.Controls;
    using zalnomex.CallIt.Frontend.ViewModels.Configuration;

    /// <summary>
    ///     Interaction logic for UserDevicesView.xaml
    /// </summary>
    public partial class UserDevicesView : UserControl
    {
        #region Fields

        /// <summary>
        /// The model.
        /// </summary>
        private UserDevicesViewModel model;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="UserDevicesView" /> class.
        /// </summary>
        public UserDevicesView()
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
        public UserDevicesViewModel Model
        {
            get
            {
                // Returns the field, not DataContext, so a DataContext set elsewhere is not seen
                // here.
                return this.model;
            }

            set
            {
                this.model = value;
                // Child bindings inherit this DataContext, so assigning a model rebinds the whole
                // view; null leaves them with nothing to bind to.
                this.DataContext = this.model;
            }
        }

        #endregion
    }
}
