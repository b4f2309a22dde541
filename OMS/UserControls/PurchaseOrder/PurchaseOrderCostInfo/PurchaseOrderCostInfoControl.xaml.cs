/*
 * Child control code-behind that only loads its XAML layout through the constructor.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.PurchaseOrder.PurchaseOrderCostInfo;

public partial class PurchaseOrderCostInfoControl : BaseChildControl
{
    public PurchaseOrderCostInfoControl()
    {
        InitializeComponent();
    }
}
