/*
 * Turns a numeric bound value into a boolean that is true only when it equals the number given as
 * the converter parameter, and turns true back into that number, so several toggles can each stand
 * for one value of a single numeric property. Convert parses the parameter into the runtime type
 * of the bound value, and ConvertBack parses it into the binding's target type, both through one
 * shared parsing helper.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class NumericToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Created on the first read of Current and reused for every later read.
        /// </summary>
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
            // Under the designer the parameter is ignored and the value is cast to int, so any
            // nonzero int reads as true, for example 3 gives true.
            if(DesignerProperties.GetIsInDesignMode(new DependencyObject())) {
                return (((int)value) != 0);
            }

            string numericValue = parameter as string;

            // Without a string parameter there is nothing to compare against, so the binding gets
            // UnsetValue and falls back to its own fallback value.
            if(numericValue == null) {
                return DependencyProperty.UnsetValue;
            }

            // Parsing into value.GetType() makes Equals compare like with like: a boxed int 2
            // against parameter "2" parses to int 2 and gives true.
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

            // An unchecked toggle leaves the source untouched through DoNothing, so only true
            // writes the parameter's number back; non-bool values also go on to parsing.
            if(value is bool && !(bool)value) {
                return Binding.DoNothing;
            }

            return Convert(stringValue, targetType);
        }

        /// <summary>
        /// Integer types parse with the current culture, while decimal, double and float use the
        /// invariant culture so "0.5" parses the same everywhere; any other type throws
        /// ArgumentException, and text that does not fit, such as "300" for byte, makes Parse
        /// throw.
        /// </summary>
        private static object Convert(string text, Type type)
        {
            if(type == typeof(byte)) {
                return byte.Parse(text);
            }

            if(type == typeof(short)) {
                return short.Parse(text);
            }

            if(type == typeof(int)) {
                return int.Parse(text);
            }

            if(type == typeof(long)) {
                return long.Parse(text);
            }

            if(type == typeof(decimal)) {
                return decimal.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            }

            if(type == typeof(double)) {
                return double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            }

            if(type == typeof(float)) {
                return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            }

            throw new ArgumentException("Unknown type: " + type.ToString());
        }

        #endregion
    }
}
