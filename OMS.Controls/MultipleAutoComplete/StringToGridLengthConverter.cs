/*
 * Turns a string into a column width. A null or empty string gives zero pixels, hiding the column.
 * Any other text gives a star width, weighted by the converter parameter parsed as an integer, or
 * 1 by default. Example: parameter "2" gives 2*.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace OMS.Controls.MultipleAutoComplete
{
	[ValueConversion(typeof(string), typeof(GridLength))]
	public class StringToGridLengthConverter : IValueConverter
	{
		#region IValueConverter Members
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (string.IsNullOrEmpty((string)value))
			{
				return new GridLength(0, GridUnitType.Pixel);
			}

			if (parameter != null)
			{
				return new GridLength(int.Parse(parameter.ToString()), GridUnitType.Star);
			}

			return new GridLength(1, GridUnitType.Star);
		}

		public object ConvertBack(object value, Type targetType,
			object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
