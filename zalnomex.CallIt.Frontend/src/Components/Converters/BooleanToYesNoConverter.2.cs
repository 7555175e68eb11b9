/*
 * Shows a bool as a localizable yes/no text and reads a string back into a bool.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using zalnomex.CallIt.Shared.Localization;


namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class BooleanToYesNoConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                // Returns a LocString rather than plain text: false maps to key Common.No and true
                // to Common.Yes, each with an English default.
                if (!(bool)value)
                {
                    var locString = new LocString();
                    locString.DefaultString = "No";
                    locString.LocKey = "Common.No";
                    locString.LocNote = "Constant for 'no'.";

                    return locString;
                }
                else
                {
                    var locString = new LocString();
                    locString.DefaultString = "Yes";
                    locString.LocKey = "Common.Yes";
                    locString.LocNote = "Yes";

                    return locString;
                }

            }

            // Non-bool values pass through unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is String)
            {
                string val = (string)value;

                var yesVal = new LocString();
                yesVal.DefaultString = "Yes";
                yesVal.LocKey = "Common.Yes";
                yesVal.LocNote = "Yes";


                // The comparison ignores case under the current culture; any other string,
                // including unrecognized text, yields false.
                return String.Equals(val, yesVal.Localize(), StringComparison.CurrentCultureIgnoreCase);

            }


            // Non-string values are returned as they are.
            return value;
        }
    }
}
