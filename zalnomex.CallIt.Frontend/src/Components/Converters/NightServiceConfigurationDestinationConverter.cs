/*
 * Converts a night service configuration into the value a WPF binding shows as its destination:
 * the announcement in announcement mode, or the translated forwarding state in CFU mode.
 * Conversion runs one way only, and a shared instance is available through Current.
 */
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Shared.Localization;
using System;
using System.Windows;
using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class NightServiceConfigurationDestinationConverter : IValueConverter
    {
        private static NightServiceConfigurationDestinationConverter current;

        public NightServiceConfigurationDestinationConverter()
        { }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            NightServiceConfiguration config = value as NightServiceConfiguration;

            // Any input that is null or not a configuration yields UnsetValue, so the binding uses
            // its fallback value.
            if (config == null)
            {
                return DependencyProperty.UnsetValue;
            }

            switch (config.Mode)
            {
                case NightServiceConfiguration.NightServiceMode.Announcement:
                    return config.Announcement;
                case NightServiceConfiguration.NightServiceMode.CFU:
                    return EnumTranslationConverter.Convert(config.CFUState);
                // Any mode other than these two throws, so each new mode needs its own case here.
                default:
                    throw new InvalidOperationException(EnumLocalizationMapping.ErrorUnsupportedEnumValue);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A binding that writes back to its source hits this exception.
            throw new NotSupportedException();
        }

        public static NightServiceConfigurationDestinationConverter Current
        {
            get 
            {
                // The instance is created on first read and reused on every later read.
                if (NightServiceConfigurationDestinationConverter.current == null)
                {
                    NightServiceConfigurationDestinationConverter.current = new NightServiceConfigurationDestinationConverter();
                }

                return NightServiceConfigurationDestinationConverter.current;
            }
        }
    }
}
