/*
 * Pairs the button result of a message window with an optional yes, no or unset answer to its
 * don't-show-again choice.
 */
using System.Windows;

namespace zalnomex.CallIt.Frontend.Components
{
    public class MessageWindowResult
    {
        public MessageWindowResult(MessageBoxResult result, bool? dontShowAgain)
        {
            Result        = result;
            DontShowAgain = dontShowAgain;
        }

        public MessageBoxResult Result { get; set; }

        public bool? DontShowAgain { get; set; }
    }
}
