using MireDex.Client.ViewModels;
using OMS.Shared.Common.Models.Address;

namespace OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;

/// <summary>
/// The payment term settings of an order shown in a popup when the order's charge does not fit its
/// payment term: the fee schedule, the payment limits and the ship-to they apply to.
/// </summary>
public class OrderPaymentTermSettingPopupViewModel : NotificationObject
{
    public OrderPaymentTermSettingPopupViewModel(OrderAddressDto shipTo, string shipToCode)
    {
        ShipTo = shipTo;
        ShipToCode = shipToCode;
    }

    public OrderAddressDto ShipTo { get; }

    public string ShipToCode { get; }

    /// <summary>
    /// The charge on the order exceeds what its payment term allows.
    /// </summary>
    public bool IsPurchaseOrderPaymentTermAmountIncorrect { get; set; }

    /// <summary>
    /// The fee schedule as text, e.g. "NET 10%".
    /// </summary>
    public string FeeSchedule { get; set; }

    public bool IsMaximumPaymentOrderAmountEnable { get; set; }

    public decimal MaximumPaymentOrderAmount { get; set; }

    public bool IsPaymentEnable { get; set; }

    public bool IsShipCompleted { get; set; }

    public decimal MinimumAmountForFirstInstallment { get; set; }
}
