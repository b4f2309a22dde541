using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder
{
	/// <summary>
	/// Interaction logic for ExistingSaleOrdersControl.xaml
	/// </summary>
	public partial class ExistingSaleOrdersControl
	{
		/// <summary>
		/// Builds the existing orders list from its XAML only.
		/// </summary>
		public ExistingSaleOrdersControl()
		{
			InitializeComponent();
		}
	}
}
