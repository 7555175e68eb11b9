/*
 * Converts between an enum value and a bool that says whether the value equals the enum member
 * named by the converter parameter, and back. Convert parses the parameter against the value's own
 * enum type, so "B" yields true for B and false for A. ConvertBack turns true into that member and
 * ignores false. Current lazily creates one shared instance.
 */
using System;
using System.Windows;
using System.Windows.Data;
using zalnomex.CallIt.Frontend.Components.Mvvm;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class EnumToBooleanConverter : IValueConverter
    {
        private static EnumToBooleanConverter current;

        public static EnumToBooleanConverter Current
        {
            get { return current ?? (current = new EnumToBooleanConverter()); }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // In design mode no binding value is available, so the control simply shows false.
            if (ViewModelBase.IsInDesignModeStatic) return false;
            var param = parameter as string;

            if ((param == null) || (value == null) || !Enum.IsDefined(value.GetType(), value))
                return DependencyProperty.UnsetValue;

            // An enum value passes the check above, but a parameter string that names no member of
            // that enum makes Enum.Parse throw rather than return false.
            var paramValue = Enum.Parse(value.GetType(), param);

            return paramValue.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (ViewModelBase.IsInDesignModeStatic) return null;
            var param = parameter as string;
            if (param == null) return null;

            // A false value means some other choice is now selected, so nothing is written back
            // and the source keeps the value set by that choice.
            if (Equals(value, false)) return Binding.DoNothing;

            return Enum.Parse(targetType, param);
        }
    }
}
