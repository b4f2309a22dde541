/*
 * Describes one sale order row on top of BaseDto, implementing ISaleOrderRestrictionRow and
 * IIdModel. It holds customer identity, status and hold state with current and original reasons,
 * and a manual reason text. It also carries linked ship order hold data, amounts due, and the
 * restriction summary.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.SaleOrder.Restriction;

using OMS.Shared.Common.Enums.SaleOrder;

public class SaleOrderRestrictionRowDto : BaseDto, ISaleOrderRestrictionRow, IIdModel
{
    public long CustomerId { get; set; }

    public string CustomerName { get; set; }

    public string CustomerDisplayName { get; set; }

    public SaleOrderStatus Status { get; set; }

    public HoldOnStatus HoldOnStatus { get; set; }

    public OrderHoldOnReason HoldOnReason { get; set; }

    public OrderHoldOnReason OriginalHoldOnReason { get; set; }

    public bool OverrideAdminApproved { get; set; }

    public string ManualHoldOnReasonText { get; set; }

    public bool HasHoldOnShipOrders { get; set; }

    /// <summary>
    /// Nullable, unlike HoldOnReason, so it stays null when no value is set.
    /// </summary>
    public OrderHoldOnReason? LinkedShipOrderHoldOnReason { get; set; }

    public HoldOnStatus? LinkedShipOrderHoldOnStatus { get; set; }

    public decimal? DepositDue { get; set; }

    public decimal? OpenBalance { get; set; }

    public decimal? ShippingDue { get; set; }

    public OrderRestrictionInfoDto RestrictionInfo { get; set; }
}
