/*
 * Converts a TimeSpan to text and back for WPF bindings; a value of any other type passes through
 * unchanged in either direction.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
	/// <summary>
	/// Convert <see cref="TimeSpan"/> to a string and vice versa.
	/// </summary>
	public class TimeSpanToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is TimeSpan)
			{
				TimeSpan timeSpan = (TimeSpan) value;
				// Parameterless ToString uses the constant format, so 90 minutes becomes 01:30:00.
				return timeSpan.ToString();
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is string)
			{
				string timeSpanString = (string) value;
				// Text that cannot be parsed throws here instead of passing through.
				return TimeSpan.Parse(timeSpanString);
			}

			return value;
		}
	}
}
