/*
 * Carries a message window's outcome: the standard MessageBoxResult plus a don't-show-again flag,
 * both set by the constructor and writable afterwards.
 */
namespace zalnomex.CallIt.Frontend.Components
{
    #region


    using System.Windows;
    using Telerik.Windows.Controls;

    #endregion

    public class MessageWindowResult
    {
        public MessageWindowResult(MessageBoxResult result, bool? dontShowAgain)
        {
            this.Result = result;
            this.DontShowAgain = dontShowAgain;
        }

        public MessageBoxResult Result { get; set; }

        /// <summary>
        /// Nullable, so callers may pass null besides true or false.
        /// </summary>
        public bool? DontShowAgain { get; set; }
    }
}
