/*
 * Lets the user pick a color in a dialog. The caller sets SelectedColor before showing, and the
 * loaded handler copies it into the editor. Only OK copies the editor's choice back and sets
 * DialogResult true, so after Cancel SelectedColor keeps its old value.
 */
using System.Windows;
using System.Windows.Media;

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    /// Interaction logic for EditColorWindow.xaml
    /// </summary>
    public partial class EditColorWindow : Window
    {
        public EditColorWindow()
        {
            InitializeComponent();
        }

        public Color SelectedColor { get; set; }

        private void OkayButton_OnClick(object sender, RoutedEventArgs e)
        {
            SelectedColor = ColorEditor.SelectedColor;
            DialogResult = true;
            Close();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void EditColorWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs on Loaded, so SelectedColor must be set before the window is shown.
            ColorEditor.SelectedColor = SelectedColor;
        }
    }
}
