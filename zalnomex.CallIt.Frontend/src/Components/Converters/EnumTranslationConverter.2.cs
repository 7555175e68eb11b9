/*
 * Turns enum values into display text for WPF bindings, one way only: the instance Convert hands
 * the bound value to the static Convert, which uses plain ToString for enums declared public
 * inside another type and EnumProvider.ToString for all others. A shared instance is exposed
 * through Current.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Globalization;

using zalnomex.CallIt;
using zalnomex.CallIt.Translations;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class EnumTranslationConverter : IValueConverter
    {
        private static readonly EnumTranslationConverter current = new EnumTranslationConverter();

        public static EnumTranslationConverter Current
        {
            get { return current; }
        }


        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return EnumTranslationConverter.Convert(value as Enum);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public static String Convert(Enum value)
        {
            // A bound value that is not an enum arrives here as null, because the as cast fails,
            // and yields null.
            if (value == null)
                return null;
            Type type = value.GetType();

            if (type.IsNestedPublic)
                return value.ToString();
            else
                return EnumProvider.ToString(value);
        }
    }
}
