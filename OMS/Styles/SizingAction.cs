/*
 * Window sizing directions with explicit values 1 through 8, assigned out of declaration order.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using OMS.Styles;

namespace OMS.Styles
{
	public enum SizingAction
	{
		North = 3,
		South = 6,
		East = 2,
		West = 1,

		NorthEast = 5,
		NorthWest = 4,
		SouthEast = 8,
		SouthWest = 7,
	}
}
