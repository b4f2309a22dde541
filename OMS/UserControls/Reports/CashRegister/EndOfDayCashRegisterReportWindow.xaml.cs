/*
 * Code-behind for the end-of-day cash register report window, whose constructor only initializes
 * the XAML-defined layout.
 */
using System.Windows;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Reports.CashRegister;
using System.Windows.Controls;

namespace OMS.UserControls.Reports.CashRegister
{
	public partial class EndOfDayCashRegisterReportWindow
	{
		public EndOfDayCashRegisterReportWindow()
		{
			this.InitializeComponent();
		}
	}
}
