/*
 * Holds the search criteria for listing pick orders: a tab, text matches, date ranges, id lists
 * and on/off switches, plus the sorting members inherited from BaseFilter. SetSortingParams writes
 * to the inherited OrderBy and OrderDirection. Any sort set on those members before the call is
 * replaced when the tab is one of the four it handles.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.PickOrder.Filters;

public class PickOrderFilter : BaseFilter
{
    public PickOrderTabType Tab { get; set; }

    public string Number { get; set; }

    public string Barcode { get; set; }

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    public DateTime? ShipDateFrom { get; set; }

    public DateTime? ShipDateTo { get; set; }

    public long? WarehouseId { get; set; }

    public long? CarrierId { get; set; }

    public string ShipOrderNumber { get; set; }

    public string SaleOrderNumber { get; set; }

    public IList<long> CustomerIds { get; set; }

    public string Memo { get; set; }

    public IList<long> PickerIds { get; set; }

    public bool NoPicker { get; set; }

    public IList<long> CheckerIds { get; set; }

    public bool NoChecker { get; set; }

    public IList<long> ZoneIds { get; set; }

    public IList<PickOrderCaseLooseType> CaseLooseTypes { get; set; }

    public IList<long> CategoryIds { get; set; }

    public IList<long> BrandIds { get; set; }

    public IList<long> AwaitingPOVendorIds { get; set; }

    public bool FullyScanned { get; set; }

    public bool ShowWholesaleOrders { get; set; }

    public bool ShowECommerceOrders { get; set; }

    public ShipOrderType? ShipOrderType { get; set; }

    /// <summary>
    /// Printed and NotPrinted are separate switches, so this class lets both be set, or neither, at
    /// the same time.
    /// </summary>
    public bool Printed { get; set; }

    public bool NotPrinted { get; set; }

    public bool AttentionOnly { get; set; }

    /// <summary>
    /// Line statuses and checker statuses are stored as plain integers, so nothing in this class
    /// checks them against any enum's values.
    /// </summary>
    public IList<int> PickOrderLineStatuses { get; set; }

    public IList<int> CheckerDisplayStatuses { get; set; }

    public bool EnableEnhancedPickListStatusView { get; set; }

    public PickOrderAssignedFilterStatus PickOrderAssignedFilterStatus { get; set; }

    public bool LoadAdditionalCounters { get; set; }

    /// <summary>
    /// Sets sort order only for the four known tabs, always descending. For any other tab the
    /// existing OrderBy and OrderDirection stay unchanged.
    /// </summary>
    public void SetSortingParams(PickOrderTabType tab)
    {
        // Reads the tab argument, not the Tab property, so the two can differ. The column names
        // are stored as given and are not checked here. The checks are separate ifs, but since
        // each tests a different value, at most one runs.
        if (tab == PickOrderTabType.Draft)
        {
            OrderBy = "PickOrderDate";
            OrderDirection = OrderDirection.Descending;
        }

        if (tab == PickOrderTabType.InProcess)
        {
            OrderBy = "UpdateDate";
            OrderDirection = OrderDirection.Descending;
        }

        if (tab == PickOrderTabType.AwaitingVerification)
        {
            OrderBy = "VerificationDate";
            OrderDirection = OrderDirection.Descending;
        }

        if (tab == PickOrderTabType.Picked)
        {
            OrderBy = "PickedDate";
            OrderDirection = OrderDirection.Descending;
        }
    }
}
