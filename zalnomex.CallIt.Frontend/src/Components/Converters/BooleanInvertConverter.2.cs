/*
 * Value converter that negates a bool for one-way bindings; other values yield
 * DependencyProperty.UnsetValue, and ConvertBack always throws NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;


namespace zalnomex.CallIt.Frontend.Components.Converters
{

    /// <summary>
    /// Invertiert Boolean-Values
    /// </summary>
    public class BooleanInvertConverter : IValueConverter
    {
        private static BooleanInvertConverter current;


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                var b = (bool)value;

                return b = !b;
            }

            // UnsetValue, for example for null, tells WPF that the conversion produced no value.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public static BooleanInvertConverter Current
        {
            get
            {
                // Created on first access and shared by every later caller of Current.
                if(current == null)
                {
                    current = new BooleanInvertConverter();
                }

                return current;

            }
        }

    }
}
