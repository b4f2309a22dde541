using System.Windows;

namespace OMS.UserControls.Orders.SaleOrder
{
	/// <summary>
	/// Interaction logic for SaleOrderComparePricesControl.xaml
	/// </summary>
	public partial class SaleOrderComparePricesControl
	{
		/// <summary>
		/// Builds the price comparison control from its XAML only.
		/// </summary>
		public SaleOrderComparePricesControl()
		{
			InitializeComponent();
		}
	}
}
