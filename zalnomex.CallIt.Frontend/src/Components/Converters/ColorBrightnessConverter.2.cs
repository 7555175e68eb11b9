/*
 * Brightens or darkens a WPF color by an offset given as the converter parameter, either a double
 * or a string; any other value or parameter leaves the value unchanged.
 */
namespace zalnomex.CallIt.Frontend.Components.Converters
{
	using System;
	using System.Drawing;
	using System.Windows.Data;
	using System.Globalization;
	using ColorHelper=System.Windows.Media.Color;
	using System.Windows.Media;

	public class ColorBrightnessConverter : IValueConverter
	{
		#region Construction

		/// <summary>
		/// Constructor of ColorBrightnessConverter.
		/// </summary>
		public ColorBrightnessConverter()
		{

		}

		#endregion

		#region Interfaces

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			double brightnessOffset;

			if(parameter is string)
			{
				// Parsed with the invariant culture so a value like 0.2 reads the same in any
				// locale; if parsing fails the parameter stays a string and the color is returned
				// as is.
				if(Double.TryParse((string)parameter, NumberStyles.Float, CultureInfo.InvariantCulture, out brightnessOffset))
				{
					parameter = brightnessOffset;
				}
			}

			// Only System.Windows.Media.Color matches here, so a System.Drawing.Color value passes
			// through unchanged.
			if(value is ColorHelper && parameter is double)
			{
				ColorHelper color = ((ColorHelper)value);
				double offset = (double)parameter;

                return color.GetBrightened(offset);
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
