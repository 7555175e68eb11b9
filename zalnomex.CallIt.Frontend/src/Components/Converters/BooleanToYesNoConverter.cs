using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
	/// <summary>
	/// This class converts a boolean value to a localized value.
	/// </summary>
	/// <seealso cref="System.Windows.Data.IValueConverter" />
	public	class									BooleanToYesNoConverter
		: IValueConverter
	{
		#region IValueConverter
		/// <summary>
		/// Converts the specified value.
		/// </summary>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
		public	object								Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Returns a LocString object rather than a string, so the target must accept or format
			// that type. Both branches share the namespace and differ only in the text key.
			if (value is bool)
			{
				if ((bool)value == false)
				{
					LocString	locString	= new LocString();
				
								locString.Category	= "Common";
								locString.Key	= "No";
								locString.Key	= "Common.No";
			
					return locString;
				}
				else
				{
					LocString	locString	= new LocString();
				
								locString.Category	= "Common";
								locString.Key	= "Yes";
								locString.Key	= "Common.Yes";
			
					return locString;
				}
			}

			// Non-bool input is passed through unchanged.
			return value;
		}

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value.If the method returns null, the valid null value is used.</returns>
		public	object								ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only the localized Yes text, compared ignoring case, yields true. Any other string,
			// including the localized No, yields false.
			if (value is string)
			{
				string	strValue		= (string)value;
				LocString	locString	= new LocString();

								locString.Category	= "Common";
								locString.Key	= "Yes";
								locString.Key	= "Common.Yes";

				// Compares against LocString's ToString, so the result follows whatever culture
				// that conversion uses.
				return strValue.Equals(locString.ToString(), StringComparison.InvariantCultureIgnoreCase);
			}
		
			// Non-string input, including null, is returned unchanged instead of being converted
			// to a bool.
			return value;
		}
	}
	#endregion
}
