/*
 * Grows or shrinks each rounded corner of a CornerRadius by the fixed Offset set on the converter,
 * for bindings in one direction only.
 */
namespace zalnomex.CallIt.Frontend.Components.Converters
{
	using System;
	using System.Windows;
	using System.Windows.Data;
	using System.Globalization;

	public class CornerRadiusOffsetConverter : IValueConverter
	{
		#region Properties

		private int offset;

		public int Offset
		{ 
			get { return this.offset; }
			set { this.offset = value; }
		}

		#endregion

		#region Construction

		/// <summary>
		/// Constructor of CornerRadiusOffsetConverter.
		/// </summary>
		public CornerRadiusOffsetConverter()
		{

		}

		#endregion

		#region Interfaces

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Unboxing throws if the bound value is not a CornerRadius.
			CornerRadius original = (CornerRadius)value;
			CornerRadius converted = new CornerRadius();

			// Only corners already above zero are shifted, so square corners stay square: with
			// Offset 2, corners of 4 and 0 become 6 and 0.
			converted.TopLeft = original.TopLeft > 0.0 ? original.TopLeft + this.Offset : original.TopLeft;
			converted.TopRight = original.TopRight > 0.0 ? original.TopRight + this.Offset : original.TopRight;
			converted.BottomLeft = original.BottomLeft > 0.0 ? original.BottomLeft + this.Offset : original.BottomLeft;
			converted.BottomRight = original.BottomRight > 0.0 ? original.BottomRight + this.Offset : original.BottomRight;

			return converted;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
