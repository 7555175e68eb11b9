using ManagedWinapi;
using zalnomex.CallIt.Configuration;
using System.Windows.Forms;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class HotkeySettingExtensions
    {
        public static void ApplyTo(this HotkeySetting setting, Hotkey hotkey)
        {
            hotkey.Alt = setting.Alt;
            hotkey.Control = setting.Control;
            hotkey.Windows = setting.Windows;
            hotkey.Shift = setting.Shift;
            // Key holds a WPF key value, so it is converted to its virtual key code
            // before being used as Windows Forms Keys.
            hotkey.KeyCode = (Keys)System.Windows.Input.KeyInterop.VirtualKeyFromKey((System.Windows.Input.Key)setting.Key);
            hotkey.Enabled = setting.IsActive;
        }
    }
}
