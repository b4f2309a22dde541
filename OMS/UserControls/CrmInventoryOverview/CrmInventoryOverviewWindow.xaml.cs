/*
 * Code-behind for the CRM inventory overview window. It derives from BaseChildControl rather than
 * from a plain UserControl, and its constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.Utils;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewWindow.xaml
    /// </summary>
    public partial class CrmInventoryOverviewWindow : View.Core.UserControls.Base.BaseChildControl
	{
		public CrmInventoryOverviewWindow()
		{
			// Must run first, so that the markup's elements exist before anything uses them.
			this.InitializeComponent();
		}
    }
}
