using System.Linq;
using System.Windows.Input;
using zalnomex.CallIt.Configuration;

namespace zalnomex.CallIt.Frontend.Extensions
{
    /// <summary>
    /// Bietet Erweiterungsmethoden für die HotkeySettings-Klasse.
    /// </summary>
    public static class HotkeySettingsExtensions
    {
        /// <summary>
        /// Gets the Hotkey setting the specified ModifierKeys and Key.
        /// </summary>
        /// <param name="modifierKeys">The modifier keys.</param>
        /// <param name="key">The key.</param>
        public static HotkeySetting FindSetting(this HotkeySettings settings, ModifierKeys modifierKeys, Key key)
        {
            // The first match in settings order wins if bindings are duplicated, and null is
            // returned when none match.
            return settings.FirstOrDefault(h =>
            {
                // Null entries are skipped. Each modifier must match exactly, so a setting without
                // Shift does not match while Shift is held.
                if (h != null &&
                    h.Alt == ((modifierKeys & ModifierKeys.Alt) == ModifierKeys.Alt) &&
                    h.Control == ((modifierKeys & ModifierKeys.Control) == ModifierKeys.Control) &&
                    h.Shift == ((modifierKeys & ModifierKeys.Shift) == ModifierKeys.Shift) &&
                    h.Windows == ((modifierKeys & ModifierKeys.Windows) == ModifierKeys.Windows) &&
                    h.Key == key)
                {
                    return true;
                }
                return false;
            });
        }
    }
}
