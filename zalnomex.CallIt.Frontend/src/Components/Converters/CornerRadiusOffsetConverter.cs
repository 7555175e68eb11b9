/*
 * Widens a CornerRadius by adding Offset to each corner that is greater than zero, so square
 * corners stay square.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class CornerRadiusOffsetConverter : IValueConverter
    {
        /// <summary>
        /// Defaults to 0, in which case the output equals the input.
        /// </summary>
        private int _offset;

        public int Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a CornerRadius; any other value, including null, makes this cast
            // throw.
            var cornerRadius = (CornerRadius) value;

            var outValue = new CornerRadius();
            // For example, with Offset 2 a radius of (4,4,0,0) becomes (6,6,0,0).
            outValue.TopLeft = cornerRadius.TopLeft > 0 ? cornerRadius.TopLeft + Offset : cornerRadius.TopLeft;
            outValue.TopRight = cornerRadius.TopRight > 0 ? cornerRadius.TopRight + Offset : cornerRadius.TopRight;
            outValue.BottomLeft = cornerRadius.BottomLeft > 0 ? cornerRadius.BottomLeft + Offset : cornerRadius.BottomLeft;
            outValue.BottomRight = cornerRadius.BottomRight > 0 ? cornerRadius.BottomRight + Offset : cornerRadius.BottomRight;

            return outValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
