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
            // Key is cast directly to Windows Forms Keys, so stored values must use that
            // numbering.
            hotkey.KeyCode = (Keys)setting.Key;
            hotkey.Enabled = setting.IsActive;
        }
    }
}
