/*
 * Code-behind for a plain UserControl panel; the constructor only runs InitializeComponent, which
 * creates the elements declared in its XAML file.
 */
using System.Windows.Controls;
using System.Windows;
using OMS.ViewModels.CrmInventoryOverview.DetailedPanels;
using OMS.ViewModels.CrmInventoryOverview;

namespace OMS.UserControls.CrmInventoryOverview.DetailedPanels
{
	/// <summary>
	/// Interaction logic for BulkPricingDetailedPanel.xaml
	/// </summary>
	public partial class BulkPricingDetailedPanel : UserControl
	{
		public BulkPricingDetailedPanel()
		{
			this.InitializeComponent();
		}

	}
}
