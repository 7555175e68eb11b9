/*
 * Converts call directions to localized LocString values for WPF bindings, and display strings
 * back to directions. Convert maps Incoming and Outgoing to a LocString keyed "Call_Incoming" or
 * "Call_Outgoing". ConvertBack builds the same two LocStrings and compares the input against their
 * string forms. Any input it does not recognize is returned unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Phone;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class CallDirectionToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts a CallDirection enumeration into a display string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is CallDirection)
            {
                var direction = (CallDirection) value;

                switch (direction)
                {
                    case CallDirection.Incoming:
                        var locIncomingCall = new LocString { Key = "Call_Incoming", DefaultText = "Call_Incoming", Text = "Call_Incoming" };
                        // Convert returns the LocString object itself, not a plain string.
                        return locIncomingCall;
                    case CallDirection.Outgoing:
                        var locOutgoingCall = new LocString { Key = "Call_Outgoing", DefaultText = "Call_Outgoing", Text = "Call_Outgoing" };
                        return locOutgoingCall;
                    default:
                        // Only Incoming and Outgoing are handled, so any other CallDirection
                        // value, such as one cast from an undefined number, throws here.
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Values that are not a CallDirection, including null, pass through unconverted.
            return value;
        }

        /// <summary>
        /// Converts a display string into a CallDirection enumeration.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                var stringValue = (string) value;

                var locIncomingCall = new LocString { Key = "Call_Incoming", DefaultText = "Call_Incoming", Text = "Call_Incoming" };
                // The LocString is cast to string before comparing, and the comparison ignores
                // case under the current culture.
                if (stringValue.Equals((string) locIncomingCall, StringComparison.CurrentCultureIgnoreCase))
                {
                    return CallDirection.Incoming;
                }

                var locOutgoingCall = new LocString { Key = "Call_Outgoing", DefaultText = "Call_Outgoing", Text = "Call_Outgoing" };
                if (stringValue.Equals((string) locOutgoingCall, StringComparison.CurrentCultureIgnoreCase))
                {
                    return CallDirection.Outgoing;
                }
            }

            // Strings that match neither direction, and non-string values, come back as they were
            // rather than as a CallDirection.
            return value;
        }
    }
}
