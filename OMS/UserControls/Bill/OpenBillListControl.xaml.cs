using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Bill
{
	/// <summary>
	/// Interaction logic for OpenBillListControl.xaml
	/// </summary>
	public partial class OpenBillListControl : UserControl
	{
		/// <summary>
		/// Code-behind only loads the XAML for the open bills list grid.
		/// </summary>
		public OpenBillListControl()
		{
			InitializeComponent();
		}
	}
}
