/*
 * Lets a WPF PasswordBox's Password, which is not a bindable dependency property, take part in
 * data binding through attached properties. Setting BindPassword on a PasswordBox hooks or unhooks
 * its PasswordChanged event, after which user edits copy Password into BoundPassword and changes
 * to BoundPassword write back into Password. A private UpdatingPassword flag on the same box is
 * set around that copy so the change callback can tell the value came from the box itself.
 */
namespace zalnomex.CallIt.Frontend.Components {
    using System.Windows;
    using System.Windows.Controls;
    
    
    public class PasswordBoxHelper : DependencyObject {
        
        // an attached behavior
        public static readonly DependencyProperty BoundPasswordProperty = DependencyProperty.RegisterAttached(InstanceHolders.EmbeddedStringReader.ReadString(25410), typeof(string), typeof(PasswordBoxHelper), new PropertyMetadata(string.Empty, new System.Windows.PropertyChangedCallback(OnBoundPasswordChanged)));
        
        /// <summary>
        /// Its change callback attaches or detaches the PasswordChanged handler, so toggling this
        /// is what turns syncing on or off for a box.
        /// </summary>
        public static readonly DependencyProperty BindPasswordProperty = DependencyProperty.RegisterAttached(InstanceHolders.EmbeddedStringReader.ReadString(25437), typeof(bool), typeof(PasswordBoxHelper), new PropertyMetadata(InstanceHolders.EmbeddedBinaryReader.ReadInt32(2732) != 0, new System.Windows.PropertyChangedCallback(OnBindPasswordChanged)));
        
        /// <summary>
        /// Per-box guard, private because only this class sets it around the copy in
        /// HandlePasswordChanged.
        /// </summary>
        private static readonly DependencyProperty UpdatingPasswordProperty = DependencyProperty.RegisterAttached(InstanceHolders.EmbeddedStringReader.ReadString(25462), typeof(bool), typeof(PasswordBoxHelper));
        
        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            PasswordBox passwordBox = d as PasswordBox;
            if ((d == null || !GetBindPassword(d)))  {
                return;
            }
            // The handler is detached while Password is assigned, because that assignment raises
            // PasswordChanged and would otherwise re-enter HandlePasswordChanged; it is
            // re-attached on the following lines.
            passwordBox.PasswordChanged -= new System.Windows.RoutedEventHandler(HandlePasswordChanged);
            string newPassword = ((string)(e.NewValue));
            // When the flag is set, this change came from the box's own Password, so writing it
            // back is skipped.
            if ((!GetUpdatingPassword(passwordBox)))  {
                passwordBox.Password = newPassword;
            }
            passwordBox.PasswordChanged += new System.Windows.RoutedEventHandler(HandlePasswordChanged);
        }
        
        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e) {
            PasswordBox passwordBox = dp as PasswordBox;
            // only handle this event when the property is attached to a PasswordBox
            if (passwordBox == null)  {
                return;
            }
            bool oldBindPassword = ((bool)(e.OldValue));
            bool newBindPassword = ((bool)(e.NewValue));
            // Removing the old subscription before adding keeps one handler per box; a new
            // delegate to the same static method compares equal, so removal works.
            if (oldBindPassword)  {
                passwordBox.PasswordChanged -= new System.Windows.RoutedEventHandler(HandlePasswordChanged);
            }
            if (newBindPassword)  {
                passwordBox.PasswordChanged += new System.Windows.RoutedEventHandler(HandlePasswordChanged);
            }
        }
        
        private static void HandlePasswordChanged(object sender, RoutedEventArgs e) {
            PasswordBox passwordBox = (sender as PasswordBox);
            // SetValue runs OnBoundPasswordChanged synchronously, so the flag must be set before
            // the copy to take effect there.
            SetUpdatingPassword(passwordBox, InstanceHolders.EmbeddedBinaryReader.ReadInt32(2724) != 0);
            SetBoundPassword(passwordBox, passwordBox.Password);
            SetUpdatingPassword(passwordBox, InstanceHolders.EmbeddedBinaryReader.ReadInt32(2728) != 0);
        }
        
        /// <summary>
        /// These Get/Set pairs follow the attached-property naming XAML uses to read and set the
        /// values.
        /// </summary>
        public static void SetBindPassword(DependencyObject element, bool value) {
            element.SetValue(BindPasswordProperty, value);
        }
        
        public static bool GetBindPassword(DependencyObject element) {
            return ((bool)(element.GetValue(BindPasswordProperty)));
        }
        
        public static string GetBoundPassword(DependencyObject element) {
            return ((string)(element.GetValue(BoundPasswordProperty)));
        }
        
        public static void SetBoundPassword(DependencyObject element, string value) {
            element.SetValue(BoundPasswordProperty, value);
        }
        
        private static bool GetUpdatingPassword(DependencyObject element) {
            return ((bool)(element.GetValue(UpdatingPasswordProperty)));
        }
        
        private static void SetUpdatingPassword(DependencyObject element, bool value) {
            element.SetValue(UpdatingPasswordProperty, value);
        }
    }
}
