/*
 * Turns a WPF text box into a keyboard-shortcut recorder: the preview key handlers swallow every
 * keystroke and split it into four modifier flags plus one non-modifier key. These values are held
 * in dependency properties that bind two-way. Any change to them, whether from typing or from a
 * binding, runs UpdateText, which rebuilds the shown string, such as "Ctrl + Shift + A", from key
 * names given by user32. The private system flag carries the Windows-key state from a Win key-down
 * to its key-up, because ModifierWindows is fed from that flag and not from Keyboard.Modifiers.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Key = System.Windows.Input.Key;

namespace zalnomex.CallIt.Frontend.Components
{
    public class HotkeyBox : TextBox
    {
        /// <summary>
        /// Every modifier property binds two-way and writes back to its source on each change, so a
        /// bound model follows each keystroke. OnPropertyChanged then refreshes the text.
        /// </summary>
        public static DependencyProperty ModifierControlProperty = DependencyProperty.Register
            (
                "ModifierControl", typeof(bool), typeof(HotkeyBox),
                new FrameworkPropertyMetadata()
                {
                    BindsTwoWayByDefault = true,
                    DefaultValue = false,
                    PropertyChangedCallback = OnPropertyChanged,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        public static DependencyProperty ModifierShiftProperty = DependencyProperty.Register
            (
                "ModifierShift", typeof(bool), typeof(HotkeyBox),
                new FrameworkPropertyMetadata()
                {
                    BindsTwoWayByDefault = true,
                    DefaultValue = false,
                    PropertyChangedCallback = OnPropertyChanged,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        public static DependencyProperty ModifierAltProperty = DependencyProperty.Register
            (
                "ModifierAlt", typeof(bool), typeof(HotkeyBox),
                new FrameworkPropertyMetadata()
                {
                    BindsTwoWayByDefault = true,
                    DefaultValue = false,
                    PropertyChangedCallback = OnPropertyChanged,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        public static DependencyProperty ModifierWindowsProperty = DependencyProperty.Register
            (
                "ModifierWindows", typeof(bool), typeof(HotkeyBox),
                new FrameworkPropertyMetadata()
                {
                    BindsTwoWayByDefault = true,
                    DefaultValue = false,
                    PropertyChangedCallback = OnPropertyChanged,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// No DefaultValue is given, so the default is default(Key), which is Key.None, and a fresh
        /// box shows "[none]".
        /// </summary>
        public static DependencyProperty KeyProperty = DependencyProperty.Register
            (
                "Key", typeof(Key), typeof(HotkeyBox),
                new FrameworkPropertyMetadata()
                {
                    BindsTwoWayByDefault = true,
                    PropertyChangedCallback = OnPropertyChanged,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// lParam uses the WM_KEYDOWN layout, with the scan code in bits 16 to 23 and the
        /// extended-key flag in bit 24. KeyName builds this value before calling.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetKeyNameText(int lParam, [Out] StringBuilder lpString, int nSize);

        /// <summary>
        /// KeyName calls this with map type 0, which turns a virtual-key code into a scan code.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int MapVirtualKey(int uCode, int uMapType);

        public HotkeyBox()
        {
        }

        public bool ModifierControl
        {
            get
            {
                return (bool)GetValue(ModifierControlProperty);
            }
            set
            {
                SetValue(ModifierControlProperty, value);
            }
        }

        public bool ModifierShift
        {
            get
            {
                return (bool)GetValue(ModifierShiftProperty);
            }
            set
            {
                SetValue(ModifierShiftProperty, value);
            }
        }

        public bool ModifierAlt
        {
            get
            {
                return (bool)GetValue(ModifierAltProperty);
            }
            set
            {
                SetValue(ModifierAltProperty, value);
            }
        }

        public bool ModifierWindows
        {
            get
            {
                return (bool)GetValue(ModifierWindowsProperty);
            }
            set
            {
                SetValue(ModifierWindowsProperty, value);
            }
        }

        public Key Key
        {
            get
            {
                return (Key)GetValue(KeyProperty);
            }
            set
            {
                SetValue(KeyProperty, value);
            }
        }

        /// <summary>
        /// True from a LWin or RWin key-down until that key's key-up. Read on the next key-down to
        /// set ModifierWindows.
        /// </summary>
        private bool system = false;

        /// <summary>
        /// This one callback serves all five properties, so changes made from code or bindings also
        /// redraw the text.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            if (!(o is HotkeyBox b))
                return;

            b.UpdateText();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // The event is marked handled before the read-only check, so a read-only box still
            // types no characters.
            e.Handled = true;

            Key key = e.Key;
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
            if (e.Key == Key.System)
                key = e.SystemKey;

            if (IsReadOnly)
                return;

            ModifierControl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            ModifierShift = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
            ModifierAlt = (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;
            // The flag is read before this event updates it. Pressing Win alone leaves
            // ModifierWindows false until the next key-down, for example A or Win's own
            // auto-repeat, and only then is it set.
            ModifierWindows = this.system;

            if (key == Key.RWin || key == Key.LWin)
                this.system = true;

            // Modifier keys and Apps clear Key instead of becoming it. A chord that is still being
            // built then shows "[shortcut]" with its modifier prefixes.
            switch (key)
            {
            case Key.RWin:
            case Key.LWin:
            case Key.Apps:
            case Key.LeftShift:
            case Key.RightShift:
            case Key.LeftCtrl:
            case Key.RightCtrl:
            case Key.LeftAlt:
            case Key.RightAlt:
                Key = Key.None;
                break;
            default:
                Key = key;
                break;
            }

            UpdateText();
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            e.Handled = true;

            Key key = e.Key;
            if (e.Key == Key.System)
                key = e.SystemKey;

            if (key == Key.RWin || key == Key.LWin)
                this.system = false;

            // Once a non-modifier key has been recorded, key-up keeps the whole chord. If only
            // modifiers were down, releasing any key clears all four and the box falls back to
            // "[none]".
            if (Key == Key.None)
            {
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

        /// <summary>
        /// Each prefix is put in front of the text so far, so the last one added shows first. The
        /// final order is Control, Alt, Windows, Shift, key. For example, Ctrl+Shift+F5 gives the
        /// Ctrl name, then the Shift name, then F5.
        /// </summary>
        private void UpdateText()
        {
            string text;
            if (Key == Key.None)
            {
                if (ModifierControl || ModifierWindows || ModifierAlt || ModifierShift)
                    text = "[shortcut]";
                else
                    text = "[none]";
            }
            else
            {
                text = KeyName(Key);
            }

            if (ModifierShift)
            {
                text = KeyName(Key.LeftShift) + " + " + text;
            }
            if (ModifierWindows)
            {
                text = KeyName(Key.RWin) + " + " + text;
            }
            if (ModifierAlt)
            {
                text = KeyName(Key.LeftAlt) + " + " + text;
            }
            if (ModifierControl)
            {
                text = KeyName(Key.LeftCtrl) + " + " + text;
            }

            Text = text;
            // Keeps the caret after the rebuilt text instead of at the start.
            CaretIndex = text.Length;
        }

        private string KeyName(Key key)
        {
            int vk = KeyInterop.VirtualKeyFromKey(key);
            int triggerkey = MapVirtualKey(vk, 0);
            StringBuilder sb = new StringBuilder(512);

            // These keys are extended keys, and several share a scan code with a numeric-keypad
            // key. Adding 256 sets bit 8, and after the shift by 16 that becomes bit 24, the
            // extended flag. Without it, Home would get the name of the keypad key with the same
            // scan code.
            switch (key)
            {
            case Key.Next:
            case Key.Prior:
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
                triggerkey += 256;
                break;
            }
            // The return value is ignored. Success is judged only by whether the builder received
            // any characters.
            GetKeyNameText(triggerkey << 16, sb, sb.Capacity);
            // Fixed names for keys that GetKeyNameText leaves empty. Any other key without a
            // system name gives an empty string, so its part of the text is blank.
            if (sb.Length == 0)
            {
                switch (key)
                {
                case Key.Pause:
                    sb.Append("Pause/Break");
                    break;
                case Key.PrintScreen:
                    sb.Append("Print Screen");
                    break;
                case Key.LWin:
                case Key.RWin:
                    sb.Append("Windows");
                    break;
                case Key.Apps:
                    sb.Append("Apps");
                    break;
                case Key.BrowserBack:
                    sb.Append("BrowserBack");
                    break;
                case Key.BrowserForward:
                    sb.Append("BrowserForward");
                    break;
                }
            }

            return sb.ToString();
        }
    }
}
