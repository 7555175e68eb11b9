/*
 * Converts a CallDirection to a localizable Incoming or Outgoing label and parses such a label
 * back. Convert builds a fresh LocString on each call, with keys under ShellView.CallDirection.
 * ConvertBack compares the input text with each label's localized form in turn.
 */
using System;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Phone;
using System.Windows.Data;
using System.Globalization;


namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class CallDirectionToStringConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not a CallDirection, including null, are returned unchanged.
            if (value is CallDirection)
            {
                var direction = (CallDirection)value;

                switch (direction)
                {
                    case CallDirection.Incoming:
                        var incoming = new LocString();
                        incoming.DefaultString = "Incoming";
                        incoming.LocKey = "ShellView.CallDirection.Incoming";
                        incoming.LocNote = "ShellView.CallDirection.Incoming";

                        return incoming;

                    case CallDirection.Outgoing:

                        var outgoing = new LocString();
                        outgoing.DefaultString = "Outgoing";
                        outgoing.LocKey = "ShellView.CallDirection.Outgoing";
                        outgoing.LocNote = "ShellView.CallDirection.Outgoing";

                        return outgoing;
                    default:
                        // Any CallDirection other than Incoming or Outgoing makes Convert throw
                        // instead of producing a label.
                        throw new ArgumentOutOfRangeException();

                }

            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only strings are parsed; other values are returned as they are.
            if(value is String)
            {
                string strVal = (string)value;

                var locString = new LocString();
                locString.DefaultString = "Incoming";
                locString.LocKey = "ShellView.CallDirection.Incoming";
                locString.LocNote = "ShellView.CallDirection.Incoming";

                // Matching ignores case under the current culture, so text that differs from the
                // localized label only in letter case still matches.
                if(String.Equals(strVal,locString.Localize(), StringComparison.CurrentCultureIgnoreCase))
                {
                    return CallDirection.Incoming;
                }

                var locString2 = new LocString();
                locString2.DefaultString = "Outgoing";
                locString2.LocKey = "ShellView.CallDirection.Outgoing";
                locString2.LocNote = "ShellView.CallDirection.Outgoing";

                // Outgoing is checked only after Incoming fails to match.
                if (String.Equals(strVal, locString2.Localize(), StringComparison.CurrentCultureIgnoreCase))
                {
                    return CallDirection.Outgoing;
                }

            }
            
            // A string that matches neither label comes back unchanged as a string, not as a
            // CallDirection.
            return value;
        }
    }
}
