using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder
{
	/// <summary>
	/// Логика взаимодействия для SaleOrderAllocationManagment.xaml
	/// </summary>
	public partial class SaleOrderAllocationManagment
	{
		#region Constructor

		/// <summary>
		/// Initializes new instance of the SaleOrderAllocationManagment class.
		/// </summary>
		public SaleOrderAllocationManagment()
		{
			// Loads the XAML; the allocation logic sits in the bound view model.
			InitializeComponent();
		}

		#endregion
	}
}
