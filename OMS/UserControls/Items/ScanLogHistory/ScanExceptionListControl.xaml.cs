/*
 * WPF user control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Items.ScanLogHistory {
	public partial class ScanExceptionListControl : UserControl {
		public ScanExceptionListControl() {
			this.InitializeComponent();
		}
	}
}
