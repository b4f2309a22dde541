using System.Windows.Controls;

namespace OMS.UserControls.Bill
{
	/// <summary>
	/// Interaction logic for VendorConsignmentsControl.xaml
	/// </summary>
	public partial class VendorConsignmentsControl : UserControl
	{
		/// <summary>
		/// Code-behind only loads the XAML for the vendor consignments grid.
		/// </summary>
		public VendorConsignmentsControl()
		{
			InitializeComponent();
		}
	}
}
