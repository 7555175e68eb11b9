/*
 * Maps a bool to Visible or Collapsed, optionally negating it first; the conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;


namespace zalnomex.CallIt.Frontend.Components.Converters
{

    /// <summary>
    /// Konvertiert einen Boolean zwischen Visibility.Collapsed und Visibility.Visible um.
    /// </summary>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Defaults to false, so true maps to Visible unless InvertBoolean is set.
        /// </summary>
        private bool invertBoolean = false;


        public bool InvertBoolean
        {
            get { return this.invertBoolean; }
            set { this.invertBoolean = value; }
        }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                var b = (bool)value;


                // With InvertBoolean set, true becomes Collapsed and false becomes Visible.
                if (this.invertBoolean == true)
                {
                    b = !b;
                }

                return (b ? Visibility.Visible : Visibility.Collapsed);
            }

            // Non-bool values, including null, give DependencyProperty.UnsetValue rather than a
            // Visibility.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
