/*
 * Plain user control whose constructor only loads the layout defined in markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.ContainerLoadTracking;

public partial class LinkPurchaseOrderItemsToContainerLoadOrderDetailedPanel : UserControl
{
    public LinkPurchaseOrderItemsToContainerLoadOrderDetailedPanel()
    {
        InitializeComponent();
    }
}
