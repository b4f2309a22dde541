using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder
{
	/// <summary>
	/// Логика взаимодействия для PointOfSaleAllocationManagement.xaml
	/// </summary>
	public partial class PointOfSaleAllocationManagement
	{
		/// <summary>
		/// Builds the point-of-sale allocation view from its XAML only.
		/// </summary>
		public PointOfSaleAllocationManagement()
		{
			InitializeComponent();
		}
	}
}
