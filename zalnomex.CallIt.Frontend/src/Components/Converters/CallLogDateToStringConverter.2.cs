/*
 * Formats call log timestamps as text for WPF bindings. When the call log settings ask for the
 * special format, today's and yesterday's dates become localized text built from registered tags,
 * and dates under a week old become the weekday name. Anything else becomes the plain date string,
 * and values that are not DateTime pass through unchanged.
 */
namespace zalnomex.CallIt.Frontend.Components.Converters
{
	using System;
	using System.Windows.Data;
	using System.Globalization;
	using zalnomex.CallIt.Configuration;
	using zalnomex.CallIt.Shared.Localization;

	public class CallLogDateToStringConverter : IValueConverter
	{
        #region Variables

        /// <summary>
        /// Shared by every instance and fetched from the application settings on the first DateTime
        /// conversion; the code here never reloads it once set.
        /// </summary>
        private static CallLogSettings callLogSettings;
        #endregion
        #region Construction
        /// <summary>
        /// Constructor of CallLogDateToStringConverter.
        /// </summary>
        public CallLogDateToStringConverter()
		{
		}

		#endregion

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;

                if (callLogSettings == null)
                {
                    callLogSettings = CallItApp.Instance.GetSetting<CallLogSettings>();
                }
                if (callLogSettings.UseSpecialDateFormat)
                {
                    if (date.Date == DateTime.Today)
                    {
                        // The text comes from the two registered tags applied to the date.
                        LocString text = new LocString();

                        text.RegisterTag(new LocTag(10033));

                        text.RegisterTag(new LocTag(10056));

                        return text.Transform(date);
                    }
                    else if (date.Date == DateTime.Today.Subtract(new TimeSpan(1, 0, 0, 0)))
                    {
                        LocString text = new LocString();

                        text.RegisterTag(new LocTag(10079));

                        text.RegisterTag(new LocTag(10106));

                        return text.Transform(date);
                    }
                    else if (date >= DateTime.Today.Subtract(new TimeSpan(7, 0, 0, 0)))
                    {
                        // Both checks must hold: with now Wednesday noon, last Wednesday 09:00
                        // passes the first but is 7 days 3 hours old, so it falls through to the
                        // plain string.
                        if (DateTime.Now.Subtract(date) < TimeSpan.FromDays(7))
                        {
                            // Formats with the thread's current culture, not the culture argument.
                            return string.Format("{0:dddd}", date);
                        }
                    }
                }

                return date.ToString();
            }
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion works in one direction only.
            throw new NotSupportedException();
        }

    }
}
