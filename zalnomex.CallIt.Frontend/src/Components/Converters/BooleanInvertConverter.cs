using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
	/// <summary>
	/// This class converts a Boolean value a its invers
	/// value.
	/// </summary>
	/// <seealso cref="System.Windows.Data.IValueConverter" />
	public class BooleanInvertConverter
		: IValueConverter
	{
		#region Fields

		/// <summary>
		/// Lazily created shared instance behind Current; it is created on first access and then
		/// reused.
		/// </summary>
		private static BooleanInvertConverter	current;
		
		#endregion

		#region Properties
		
		/// <summary>
		/// Gets the current instance of this class.
		/// </summary>
		public static	BooleanInvertConverter	Current => current ?? (current = new BooleanInvertConverter());
		
		#endregion

		#region IValueConverter

		/// <summary>
		/// Converts the specified value.
		/// </summary>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
		public object		Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only real bool values are inverted. Example: true gives false.
			if (value is bool)
			{
				bool boolValue	= (bool)value;
						boolValue	= boolValue == false;

				return boolValue;
			}
			
			// Any other input, including null, returns UnsetValue, so the binding falls back to
			// its FallbackValue or the property default.
			return DependencyProperty.UnsetValue;
		}
		
		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value.If the method returns null, the valid null value is used.</returns>
		/// <exception cref="System.NotSupportedException"></exception>
		public object		ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only one-way bindings are supported; a two-way binding through this converter throws
			// on write-back.
			throw new NotSupportedException();
		}

		#endregion
	}
}
