namespace zalnomex.CallIt.Frontend.Views.Diagnostics
{
    using System.Windows;

    public partial class DetailsView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DetailsView"/> class.
        /// </summary>
        public DetailsView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shows the specified details.
        /// </summary>
        /// <param name="details">The details.</param>
        /// <param name="parent">The parent.</param>
        public static void Show(string details, Window parent)
        {
            var window = new DetailsView();
            SetWindowParent.SetDesktopMangerParentWindow(window, parent);
            // Filled before ShowDialog, which blocks until closing, so any later assignment would
            // come too late.
            window.DetailsTextBox.Text = details;
            // ShowDialog blocks until the window closes, so Show returns only after the user
            // dismisses it.
            window.ShowDialog();
        }
    }
}
