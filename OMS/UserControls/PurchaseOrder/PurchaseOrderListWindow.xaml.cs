/*
 * Code-behind for the purchase order list window; the constructor only loads the XAML-defined
 * layout through InitializeComponent.
 */
using System.Windows.Controls;
using OMS.Managers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.PurchaseOrder;
using System.Windows;

namespace OMS.UserControls.PurchaseOrder
{
	/// <summary>
	/// Interaction logic for AlreadyCreatedPurchaseOrderListWindow.xaml
	/// </summary>
	public partial class PurchaseOrderListWindow
	{
		public PurchaseOrderListWindow()
		{
			this.InitializeComponent();
		}
	}
}
