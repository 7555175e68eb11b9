/*
 * Finds the hotkey setting for a pressed key by splitting the modifier state into four booleans
 * and comparing each with a stored setting.
 */
using System.Linq;
using System.Windows.Input;
using zalnomex.CallIt.Configuration;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class HotkeySettingsExtensions
    {
        #region Instance methods

        public static HotkeySetting FindSetting(this HotkeySettings settings, ModifierKeys modifierKeys, Key key)
        {
            bool alt = ((int)modifierKeys & (int)ModifierKeys.Alt) == (int)ModifierKeys.Alt;
            bool control = ((int)modifierKeys & (int)ModifierKeys.Control) == (int)ModifierKeys.Control;
            bool meta = ((int)modifierKeys & (int)ModifierKeys.Windows) == (int)ModifierKeys.Windows;
            bool shift = ((int)modifierKeys & (int)ModifierKeys.Shift) == (int)ModifierKeys.Shift;

            // All four modifiers must match exactly, so Ctrl+Shift+K never matches a Ctrl+K
            // setting; null entries are skipped, the first match wins, and null comes back when
            // none matches.
            return settings.FirstOrDefault(s => s != null && s.Alt == alt
                && s.Control == control
                && s.Windows == meta
                && s.Shift == shift
                && s.Key == key);
        }

        #endregion
    }
}
