/*
 * Indents a TreeViewItem by Length times its depth from the GetDepth extension, giving a left-only
 * Thickness; anything that is not a TreeViewItem gets a zero margin.
 */
namespace OMS.View.Core.Converters
{
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using OMS.View.Core.Extensions;

	public class LeftMarginMultiplierConverter : IValueConverter
	{
		public double Length { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var item = value as TreeViewItem;
			if (item == null)
			{
				return new Thickness(0);
			}

			// For example, Length 19 and depth 2 give a left margin of 38.
			return new Thickness(this.Length * item.GetDepth(), 0, 0, 0);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
