/*
 * Turns enum values into localized display text for one-way WPF bindings. The static overload
 * holds the logic, and the binding entry point only forwards to it.
 */
using zalnomex.CallIt.Frontend.Components.Localization;
using System;
using System.Globalization;
using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components.Converters;

public class EnumTranslationConverter : IValueConverter
{
    private static readonly EnumTranslationConverter current = new EnumTranslationConverter();

    public static EnumTranslationConverter Current => current;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The as-cast yields null for any value that is not an Enum, so such values convert to
        // null rather than to text.
        return Convert(value as Enum);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    public static string? Convert(Enum? value)
    {
        if (value == null)
        {
            return null;
        }

        Type type = value.GetType();
        // Enum types are looked up through EnumLocalizer, and the plain ToString text is the
        // fallback branch.
        if (type.IsEnum)
        {
            return EnumLocalizer.GetEnumLocalization(value);
        }

        return value.ToString();
    }
}
