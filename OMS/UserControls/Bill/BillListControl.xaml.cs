using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Bill
{
	/// <summary>
	/// Interaction logic for BillListControl.xaml
	/// </summary>
	public partial class BillListControl : UserControl
	{
		/// <summary>
		/// Code-behind only loads the XAML for the bill list grid.
		/// </summary>
		public BillListControl()
		{
			InitializeComponent();
		}
	}
}
