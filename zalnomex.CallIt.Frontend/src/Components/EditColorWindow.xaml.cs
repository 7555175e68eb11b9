/*
 * Modal color picker: the caller sets SelectedColor, the Loaded handler shows it in the editor as
 * HSV, OK converts the edited value back and closes with a true result, and Cancel closes with
 * false.
 */
using System.Windows;
using zalnomex.CallIt.Frontend.Extensions;

namespace zalnomex.CallIt.Frontend.Components {
    /// <summary>
    /// Interaktionslogik für EditColorWindow.xaml
    /// </summary>
    public partial class EditColorWindow : Window {
        public EditColorWindow() {
            InitializeComponent();
        }

        public System.Windows.Media.Color SelectedColor { get; set; }

        private void OkayButton_OnClick(object sender, RoutedEventArgs e) {
            this.SelectedColor = this.ColorEditor.Value.ToColor();

            this.DialogResult = 1 == 1;
            this.Close();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e) {
            this.DialogResult = 1 == 0;

            this.Close();
        }

        /// <summary>
        /// SelectedColor must be set before the window is shown, since it is read only here.
        /// </summary>
        private void EditColorWindow_OnLoaded(object sender, RoutedEventArgs e) {
            ColorEditor.Value = SelectedColor.ToHsvColor();
        }
    }
}
