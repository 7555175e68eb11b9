using System.Windows.Input;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class KeyEventArgsExtensions
    {
        #region

        /// <summary>
        ///     Because some keys are handled as system key when alt is used,
        ///     this extension returns the real pressed key in that case
        ///     and the reported key otherwise.
        /// </summary>
        public static Key GetKey(this KeyEventArgs eventArgs)
        {
            // With Alt held, WPF reports Key.System and puts the pressed key in SystemKey, so
            // Alt+F yields F here.
            if (eventArgs.Key == Key.System) return eventArgs.SystemKey;

            return eventArgs.Key;
        }

        #endregion
    }
}
