/*
 * Code-behind for the end-of-day cash register detail report window; it only loads XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports.CashRegister
{
	public partial class EndOfDayCashRegisterDetailReportWindow
	{
		public EndOfDayCashRegisterDetailReportWindow()
		{
			this.InitializeComponent();
		}
	}
}
