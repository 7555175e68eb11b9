using System.Runtime.InteropServices;
using System.Text;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    /// A textbox that allows entering any key combination that can be
    /// globally registered as a hotkey
    /// </summary>
    public class HotkeyBox : TextBox
    {
        /// <summary>
        /// All five properties bind two-way and push every change to the source at once; each
        /// change also re-renders the text through OnPropertyChanged.
        /// </summary>
        public static DependencyProperty ModifierControlProperty =
                DependencyProperty.Register("ModifierControl", typeof(bool), typeof(HotkeyBox),
                new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, PropertyChangedCallback = OnPropertyChanged });

        public static DependencyProperty ModifierShiftProperty =
                DependencyProperty.Register("ModifierShift", typeof(bool), typeof(HotkeyBox),
                new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, PropertyChangedCallback = OnPropertyChanged });

        public static DependencyProperty ModifierAltProperty =
                DependencyProperty.Register("ModifierAlt", typeof(bool), typeof(HotkeyBox),
                new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, PropertyChangedCallback = OnPropertyChanged });

        public static DependencyProperty ModifierWindowsProperty =
                DependencyProperty.Register("ModifierWindows", typeof(bool), typeof(HotkeyBox),
                new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, PropertyChangedCallback = OnPropertyChanged });

        public static DependencyProperty KeyProperty =
                DependencyProperty.Register("Key", typeof(Key), typeof(HotkeyBox),
                new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, PropertyChangedCallback = OnPropertyChanged });

        /// <summary>
        /// An indicator whether the control modifier key is set.
        /// </summary>
        public bool ModifierControl
        {
            get { return (bool)GetValue(ModifierControlProperty); }
            set { SetValue(ModifierControlProperty, value); }
        }

        /// <summary>
        /// An indicator whether the shift modifier key is set.
        /// </summary>
        public bool ModifierShift
        {
            get { return (bool)GetValue(ModifierShiftProperty); }
            set { SetValue(ModifierShiftProperty, value); }
        }

        /// <summary>
        /// An indicator whether the alt modifier key is set.
        /// </summary>
        public bool ModifierAlt
        {
            get { return (bool)GetValue(ModifierAltProperty); }
            set { SetValue(ModifierAltProperty, value); }
        }

        /// <summary>
        /// An indicator whether the windows modifier key is set.
        /// </summary>
        public bool ModifierWindows
        {
            get { return (bool)GetValue(ModifierWindowsProperty); }
            set { SetValue(ModifierWindowsProperty, value); }
        }

        /// <summary>
        /// The key that is used in the hotkey definition.
        /// </summary>
        public Key Key
        {
            get { return (Key)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        private static void OnPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            // The callback is shared by all five properties and ignores owners that are not a
            // HotkeyBox.
            HotkeyBox hotkeyBox = o as HotkeyBox;
            if (hotkeyBox == null)
            {
                return;
            }

            hotkeyBox.UpdateText();
        }

        #region Key input handling

        /// <summary>
        /// @see UIElement.OnPreviewKeyDown
        /// Handle any text input so that we handle the shortcut directly
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Every key is swallowed, even when read-only, so typed characters never reach the
            // TextBox. The text is set only by UpdateText.
            e.Handled = true;

            // Get the value of ke.Key depending on it being a system key or not
            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);

            // Get the values for each of the modifier keys
            if (!IsReadOnly)
            {
                ModifierControl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
                ModifierShift = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
                ModifierAlt = (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;
                // This takes the Windows state recorded by earlier key-downs. A Windows key press
                // is recorded only below, so it shows from the next key-down on.
                ModifierWindows = m_windowsKeyDown;

                // Track windows key
                if (key == Key.LWin || key == Key.RWin)
                {
                    m_windowsKeyDown = true;
                }

                // Set the control's Key property if it isn't a modifier key
                switch (key)
                {
                    case Key.LeftCtrl:
                    case Key.RightCtrl:
                    case Key.LeftAlt:
                    case Key.RightAlt:
                    case Key.LeftShift:
                    case Key.RightShift:
                    case Key.LWin:
                    case Key.RWin:
                        // A modifier on its own leaves Key as None, so the box shows "Press a key"
                        // instead of naming the modifier as the key.
                        Key = Key.None;
                        break;

                    default:
                        Key = key;
                        break;
                }

                UpdateText();
            }
        }

        /// <summary>
        /// @see UIElement.OnPreviewKeyUp
        /// Track windows key
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            e.Handled = true;

            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);

            // Set the window state for the modifier key
            if (key == Key.LWin || key == Key.RWin)
            {
                // The Windows state is cleared even when read-only, so it cannot stay set across a
                // later edit.
                m_windowsKeyDown = false;
            }

            // Only reset the modifier keys when all keys are let go
            if (Key == Key.None)
            {
                // A finished combination (Key not None) keeps its modifiers after release. Only a
                // modifier-only press is cleared when keys are let go.
                if (!IsReadOnly)
                {
                    ModifierControl = false;
                    ModifierWindows = false;
                    ModifierAlt = false;
                    ModifierShift = false;

                    UpdateText();
                }
            }
        }

        #endregion

        #region Text updating methods

        /// <summary>
        /// Update the content of the textbox
        /// </summary>
        private void UpdateText()
        {
            string text;

            // With no key and no modifier the text is empty.
            if (Key == Key.None)
            {
                if (ModifierControl || ModifierAlt || ModifierShift || ModifierWindows)
                {
                    text = "Press a key";
                }
                else
                {
                    text = "";
                }
            }
            else
            {
                text = KeyToString(Key);
            }

            // Each modifier is prepended, so the reverse order of these blocks gives Control, Alt,
            // Windows, Shift, then the key. Ctrl+Shift+A reads as the Control name + Shift name +
            // A.
            if (ModifierShift)
            {
                text = KeyToString(Key.LeftShift) + " + " + text;
            }

            if (ModifierWindows)
            {
                text = KeyToString(Key.LWin) + " + " + text;
            }

            if (ModifierAlt)
            {
                text = KeyToString(Key.LeftAlt) + " + " + text;
            }

            if (ModifierControl)
            {
                text = KeyToString(Key.LeftCtrl) + " + " + text;
            }

            Text = text;
            // Keeps the caret after the last character of the rebuilt text.
            CaretIndex = text.Length;
        }

        /// <summary>
        /// Get a string representing the given key suitable to be
        /// displayed in the textbox.
        /// </summary>
        /// <param name="key">The key to convert</param>
        /// <returns>A string representing the given key</returns>
        private string KeyToString(Key key)
        {
            // Get the virtual key code and the scan code of the key
            int keyCode = KeyInterop.VirtualKeyFromKey(key);
            // Map type 0 turns the virtual-key code into a scan code.
            int scanCode = MapVirtualKey(keyCode, 0);

            StringBuilder name = new StringBuilder(256);

            // Keys on the extended part of the keyboard need the extended flag
            switch (key)
            {
                case Key.PageUp:
                case Key.PageDown:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                case Key.Insert:
                case Key.Delete:
                case Key.LWin:
                case Key.RWin:
                    // After the shift below, 0x100 becomes bit 24, the extended-key flag: scan
                    // code s is sent as (s + 0x100) << 16. Without it, these keys are named after
                    // the numeric keypad keys that share their scan codes.
                    scanCode += 0x100;
                    break;
            }

            // GetKeyNameText reads the scan code from bits 16 to 23, in the layout of a key
            // message's lParam. The names come from the current keyboard layout.
            GetKeyNameText(scanCode << 16, name, name.Capacity);

            // These keys can come back with no name, so fixed English names are used instead.
            if (name.Length == 0)
            {
                switch (key)
                {
                    case Key.Help: name.Append("Help"); break;
                    case Key.Return: name.Append("Return"); break;
                    case Key.LWin:
                    case Key.RWin: name.Append("Windows"); break;
                }
            }

            // Any other key without a name gives an empty string, which UpdateText shows as is.
            return name.ToString();
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// The HotkeyBox needs to monitor whether the windows key modifier is set so
        /// that this can be used as a hotkey modifier (I can't register a hotkey with
        /// just a windows key modifier)
        /// </summary>
        private bool m_windowsKeyDown = false;

        #endregion

        #region External APIs

        /// <summary>
        /// The GetKeyNameText function retrieves a string that represents the name of a key. 
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="name"></param>
        /// <param name="keyNameBufferSize"></param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "GetKeyNameText")]
        private static extern int GetKeyNameText(int keyCode, [Out] StringBuilder name, int keyNameBufferSize);

        /// <summary>
        /// The MapVirtualKey function maps a virtual-key code into a scan code or character value, or translates a scan code into a virtual-key code. 
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MapVirtualKey")]
        private static extern int MapVirtualKey(int uCode, int uMapType);

        #endregion
    }
}
