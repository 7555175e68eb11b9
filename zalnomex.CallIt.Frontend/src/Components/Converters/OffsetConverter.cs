/*
 * Adds a fixed amount, given as an invariant-culture string parameter, to a double bound value, so
 * 12.0 with "-4.5" gives 7.5; any other value or parameter passes through unchanged, and
 * converting back throws.
 */
using System;
using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class OffsetConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is double) {
                if(parameter is string) {
                    return ((double)value) + double.Parse((string)parameter, System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
