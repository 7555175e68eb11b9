using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class NumericToBooleanConverter : IValueConverter
    {
        private static NumericToBooleanConverter current;

        public static NumericToBooleanConverter Current
        {
            get {
                if(current == null) {
                    current = new NumericToBooleanConverter();
                }

                return current;
            }
        }

        public NumericToBooleanConverter()
        {
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(DesignerProperties.GetIsInDesignMode(new DependencyObject())) {
                return (((int)value) != 0);
            }

            string numericValue = parameter as string;

            if(numericValue == null) {
                return DependencyProperty.UnsetValue;
            }

            object compareTo = Convert(numericValue, value.GetType());
            return compareTo.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(DesignerProperties.GetIsInDesignMode(new DependencyObject())) {
                return null;
            }

            string stringValue = parameter as string;

            if(stringValue == null) {
                return null;
            }

            if(value is bool && !(bool)value) {
                return Binding.DoNothing;
            }

            return Convert(stringValue, targetType);
        }

        private static object Convert(string d, Type e)
        {
            if(e == typeof(byte)) {
                return byte.Parse(d);
            }

            if(e == typeof(short)) {
                return short.Parse(d);
            }

            if(e == typeof(int)) {
                return int.Parse(d);
            }

            if(e == typeof(long)) {
                return long.Parse(d);
            }

            if(e == typeof(decimal)) {
                return decimal.Parse(d, System.Globalization.CultureInfo.InvariantCulture);
            }

            if(e == typeof(double)) {
                return double.Parse(d, System.Globalization.CultureInfo.InvariantCulture);
            }

            if(e == typeof(float)) {
                return float.Parse(d, System.Globalization.CultureInfo.InvariantCulture);
            }

            throw new ArgumentException("Unknown type: " + e.ToString());
        }

        #endregion
    }
}
