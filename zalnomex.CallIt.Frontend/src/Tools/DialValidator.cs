using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend.Tools
{
    /// <summary>
    /// Holds the dial settings in force and checks a number to dial against them. The application manager hands
    /// it the settings at start and after each save.
    /// </summary>
    public class DialValidator
    {
        private static readonly DialValidator current = new DialValidator();

        private DialSettings settings = new DialSettings();

        public static DialValidator Current
        {
            get { return current; }
        }

        public void AddSettings(DialSettings dialSettings)
        {
            settings = dialSettings;
        }

        /// <summary>A number can be dialled when it has at least the configured minimum of dialable characters.</summary>
        public bool IsValid(string number)
        {
            return number.PhoneDigitsOnly().Length >= settings.MinimumOutgoingCallNumberLength;
        }
    }
}
