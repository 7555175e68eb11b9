using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace zalnomex.CallIt.Frontend.Components {
    /// <summary>
    /// Represents a TextBox with a watermark.
    /// </summary>
    public partial class WatermarkTextBox : TextBox {
        private ContentControl _watermarkContent;

        /// <summary>
        /// No default and no change callback, so the value starts null and setting it does not
        /// itself trigger a refresh.
        /// </summary>
        public static DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof (object),
            typeof (WatermarkTextBox), new PropertyMetadata());

        /// <summary>
        /// Initializes a new instance of the <see cref="WatermarkTextBox"/> class.
        /// </summary>
        public WatermarkTextBox() {
            // Makes WPF look up the theme style keyed on WatermarkTextBox rather than TextBox;
            // that style's template is where the "watermarkContent" part is expected to come from.
            DefaultStyleKey = typeof (WatermarkTextBox);
        }

        /// <summary>
        /// Gets or sets the watermark of the WatermarkTextBox.
        /// </summary>
        public object Watermark {
            get { return (object) GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such
        /// as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>.
        /// In simplest terms, this means the method is called just before a UI element displays in an application.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            if (Template == null) {
                return;
            }

            // Looked up again on every template application so it tracks the current template;
            // null when the template has no ContentControl named "watermarkContent".
            _watermarkContent = GetTemplateChild("watermarkContent") as ContentControl;

            SetupPlaceholder();
        }

        /// <summary>
        /// Called before the GotFocus event occurs.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(RoutedEventArgs e) {
            // A focus move usually raises both the logical and keyboard focus handlers, so the
            // refresh can run twice.
            base.OnGotFocus(e);
            SetupPlaceholder();
        }

        /// <summary>
        /// Called before the GotKeyboardFocus event occurs.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e) {
            base.OnGotKeyboardFocus(e);
            SetupPlaceholder();
        }

        /// <summary>
        /// Called before the LostFocus event occurs.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(RoutedEventArgs e) {
            base.OnLostFocus(e);
            SetupPlaceholder();
        }

        /// <summary>
        /// Called before the LostKeyboardFocus event occurs.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e) {
            base.OnLostKeyboardFocus(e);
            SetupPlaceholder();
        }

        /// <summary>
        /// Called before the TextChanged event occurs.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(TextChangedEventArgs e) {
            base.OnTextChanged(e);
            SetupPlaceholder();
        }

        private void SetupPlaceholder() {
            if (_watermarkContent != null) {
                _watermarkContent.Visibility = string.IsNullOrEmpty(Text) && !IsKeyboardFocused ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
