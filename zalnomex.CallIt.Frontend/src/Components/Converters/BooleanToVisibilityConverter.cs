using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
	/// <summary>
	/// Converts a boolean value to visibility value.
	/// </summary>
	/// <seealso cref="System.Windows.Data.IValueConverter" />
	public class			BooleanToVisibilityConverter
		: IValueConverter
	{
		#region	Fields

		/// <summary>
		/// Per-instance setting, so inverted and plain visibility need separate converter
		/// instances.
		/// </summary>
		private bool																		_invertBoolean	= false;

		#endregion

		#region	properties

		/// <summary>
		/// Gets or sets the invert boolean.
		/// </summary>
		public	bool																		InvertBoolean
		{
			get { return _invertBoolean; }
			set { _invertBoolean	= value; }
		}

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
		public	object																		Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// False maps to Collapsed, not Hidden, so the element also gives up its layout space.
			// Example with InvertBoolean set: true gives Collapsed.
			if (value is bool)
			{
				bool boolValue	= (bool)value;
				// Invert the boolean value?
				if (InvertBoolean)
				{
					// Yes, calculate the invers value.
					boolValue	= boolValue == false;
				}

				// Return the visibility conform value.
				return boolValue ? Visibility.Visible : Visibility.Collapsed;

			}

			// Non-bool input, including null, returns UnsetValue so the binding uses its fallback.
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
		public	object																		ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Visibility cannot be written back to the source; one-way bindings only.
			throw new NotSupportedException();
		}

		#endregion
	}
}
