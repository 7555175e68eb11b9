/*
 * Formats call log timestamps as display text. Convert passes DateTime values to DateTimeText,
 * which reads CallLogSettings from the current configuration once and caches it in a static field
 * shared by every instance. When ShowWeekDayNameForCallLogDates is on, today and yesterday get
 * localized annotations and the rest of the past week gets the weekday name. Every other case
 * falls back to DateTime.ToString.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class CallLogDateToStringConverter : IValueConverter
    {
        /// <summary>
        /// Loaded lazily on first use and never refreshed, so later setting changes are not seen
        /// here.
        /// </summary>
        private static CallLogSettings callLogSettings;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
            {
                var dateTime = (DateTime) value;
                return DateTimeText(dateTime);
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static string DateTimeText(DateTime date)
        {
            if (callLogSettings == null)
            {
                callLogSettings = ConfigurationManager.Current.GetSetting<CallLogSettings>();
            }

            if (callLogSettings.ShowWeekDayNameForCallLogDates)
            {
                var inputDate = date.Date;

                // "Today" is taken from DateTime.Now on every call, so the output depends on when
                // the binding is evaluated.
                if (inputDate == DateTime.Now.Date)
                {
                    var locDate = new LocString { Key = "DateAnnotation_Today", DefaultText = "DateAnnotation_Today" };
                    return locDate.Format(date);
                }

                var inputDateMid = date.Date;
                var midnightDate = DateTime.Now.Date;

                if (inputDateMid == midnightDate.AddDays(-1))
                {
                    var locDate = new LocString { Key = "DateAnnotation_Yesterday", DefaultText = "DateAnnotation_Yesterday" };
                    return locDate.Format(date);
                }

                var inputDateMiddle = date.Date;
                var midnightDateTime = DateTime.Now.Date;

                if (inputDateMiddle < midnightDateTime)
                {
                    // For example, if today is the 10th, dates from the 4th through the 8th get a
                    // weekday name. Dates on the 3rd or earlier, and future dates, fall through.
                    if (!(date.Date < midnightDateTime.AddDays(-6)))
                    {
                        return string.Format("{0:dddd}", date);
                    }
                }
            }

            // Also used when the setting is off, producing the default format for the current
            // thread culture.
            return date.ToString();
        }
    }
}
