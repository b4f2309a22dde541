/*
 * Panel code-behind whose sole step is InitializeComponent, building the XAML-defined element
 * tree.
 */
using System.Windows.Controls;

namespace OMS.UserControls.LandedCost.DetailedPanels;

public partial class LandedCostAddSaleOrderDetailedPanel : UserControl
{
    public LandedCostAddSaleOrderDetailedPanel()
    {
        InitializeComponent();
    }
}
