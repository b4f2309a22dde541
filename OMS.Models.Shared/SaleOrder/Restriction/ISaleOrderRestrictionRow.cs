/*
 * Contract for the sale order row data read when working out restrictions and holds: customer,
 * status, hold state and reasons, linked ship order hold status and open balance.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public interface ISaleOrderRestrictionRow : IIdModel
{
    long CustomerId { get; }
    string CustomerName { get; }
    string CustomerDisplayName { get; }
    SaleOrderStatus Status { get; }
    HoldOnStatus HoldOnStatus { get; }
    OrderHoldOnReason HoldOnReason { get; }
    OrderHoldOnReason OriginalHoldOnReason { get; }
    bool OverrideAdminApproved { get; }
    string ManualHoldOnReasonText { get; }
    bool HasHoldOnShipOrders { get; }
    HoldOnStatus? LinkedShipOrderHoldOnStatus { get; }
    decimal? OpenBalance { get; }
    /// <summary>
    /// Only DepositDue, ShippingDue and RestrictionInfo have setters, so they can be filled in on a
    /// row after it is read.
    /// </summary>
    decimal? DepositDue { get; set; }
    decimal? ShippingDue { get; set; }
    OrderRestrictionInfoDto RestrictionInfo { get; set; }
}
