using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.MarkerWizard;

/// <summary>
/// Adds an item's sizes by dimension to the order, loaded into the sale order, item receipt and transfer order editors.
/// </summary>
public partial class SaleOrderMarkerWizardPanel : UserControl
{
    public SaleOrderMarkerWizardPanel()
    {
        InitializeComponent();
    }
}
