/*
 * Code-behind that only loads the bill tab content from its XAML, as a BaseChildControl.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Bill
{
	/// <summary>
	/// Interaction logic for BillTabContentControl.xaml
	/// </summary>
	public partial class BillTabContentControl : BaseChildControl
	{
		public BillTabContentControl()
		{
			InitializeComponent();
		}


	}
}
