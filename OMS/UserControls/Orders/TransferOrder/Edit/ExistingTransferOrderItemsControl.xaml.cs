/*
 * A BaseChildControl subclass whose constructor loads its XAML; it adds no behavior of its own.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.TransferOrder.Edit;

/// <summary>
/// Interaction logic for ExistingTransferOrderItemsControl.xaml
/// </summary>
public partial class ExistingTransferOrderItemsControl : BaseChildControl
{
    public ExistingTransferOrderItemsControl()
    {
        InitializeComponent();
    }
}
