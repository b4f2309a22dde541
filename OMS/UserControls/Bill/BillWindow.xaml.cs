/*
 * Code-behind for a BaseChildControl whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Bill
{
	public partial class BillWindow : BaseChildControl
	{
		public BillWindow()
		{
			InitializeComponent();
		}
	}
}
