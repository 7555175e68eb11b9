using System.Windows.Input;

namespace zalnomex.CallIt.Frontend.Extensions
{
    /// <summary>
    /// Bietet Erweiterungsmethoden für KeyEventArgs.
    /// </summary>
    public static class KeyEventArgsExtensions
    {
        /// <summary>
        /// Gibt den Key der System- oder normalen KeyArgs zurück.
        /// </summary>
        /// <param name="eventArgs">Die KeyArgs.</param>
        /// <returns>Der Key.</returns>
        public static Key GetKey(this KeyEventArgs eventArgs)
        {
            // While Alt is held, WPF reports Key.System and puts the pressed key in SystemKey.
            // Returning that key lets Alt combinations be matched.
            if (eventArgs.Key == Key.System)
            {
                return eventArgs.SystemKey;
            }
            else
            {
                return eventArgs.Key;
            }
        }
    }
}
