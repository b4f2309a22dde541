/*
 * Holds one ship order linked to the sales order line being partially substituted, filled from the
 * service DTO in the substitute-items panel's InitData. The panel reads Qty, IsCurrentPickOrder,
 * IsShipped, ShippedQty and SONumber to build the allocation breakdown; the setters only store
 * values and raise no change notifications.
 */
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels.SubstituteItems;

public class ShipOrderLinkageViewModel(
    NavigationManager navigationManager,
    Messenger messenger,
    ViewParams viewParams) : BaseViewModel(navigationManager, messenger, viewParams)
{
    private long _shipOrderId;
    private string? _soNumber;
    private decimal _qty;
    private bool _isCurrentPickOrder;
    private bool _isShipped;
    private decimal _shippedQty;
    private decimal _pickedQty;

    public long ShipOrderId { get => _shipOrderId; set => _shipOrderId = value; }
    public string? SONumber { get => _soNumber; set => _soNumber = value; }
    /// <summary>
    /// For the current pick order this is compared with the quantity to substitute; for other
    /// orders it is shown whenever no positive shipped quantity applies.
    /// </summary>
    public decimal Qty { get => _qty; set => _qty = value; }
    public bool IsCurrentPickOrder { get => _isCurrentPickOrder; set => _isCurrentPickOrder = value; }
    public bool IsShipped { get => _isShipped; set => _isShipped = value; }
    public decimal ShippedQty { get => _shippedQty; set => _shippedQty = value; }
    public decimal PickedQty { get => _pickedQty; set => _pickedQty = value; }
}
