/*
 * Gathers search criteria for container load order lists on top of BaseFilter: text fields to
 * match, single ids, date ranges as From and To pairs, lists of statuses, ids, tags and attention
 * reasons, and boolean switches. Every date and id here is nullable and every list starts null, so
 * an unset criterion is null rather than empty.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Enums;
using OMS.Models.Shared.Filter.Interfaces.Vendor;
using OMS.Shared.Common.Enums.ContainerLoadOrder;

namespace OMS.Models.Shared.ContainerLoadOrder;
public class ContainerLoadOrderFilterModel : BaseFilter, IVendorCodeFilter
{
    public string CltNumber { get; set; }

    public string BookingNumber { get; set; }

    public long? ItemId { get; set; }

    public string ContainerSize { get; set; }
    
    public string ContainerNumber { get; set; }
    
    public string PONumber { get; set; }

    public long? VendorId { get; set; }

    public long? ForwarderId { get; set; }

    public long? ShipperId { get; set; }

    public DateTime? Date { get; set; }

    public string Item { get; set; }

    public long? WarehouseId { get; set; }

    public long? ShipmentImportPortId { get; set; }

    public long? ShipmentExportPortId { get; set; }

    public DateTime? ScheduledDeliveryDateFrom { get; set; }

    public DateTime? ScheduledDeliveryDateTo { get; set; }

    public DateTime? EstimateDepartureDateFrom { get; set; }

    public DateTime? EstimateDepartureDateTo { get; set; }

    public DateTime? VesselArriveDateFrom { get; set; }

    public DateTime? VesselArriveDateTo { get; set; }

    public IList<ContainerLoadOrderStatus> Statuses { get; set; }

    /// <summary>
    /// CltIds, BrandIds, TagIds and AttentionNeededReasonIds are left null unless the caller sets
    /// them; an empty list and null are different values.
    /// </summary>
    public IList<long> CltIds { get; set; }
    public IList<long> BrandIds { get; set; }

    public bool LoadVendorCode { get; set; }

    public bool LoadQty { get; set; }
    
    public IList<long> TagIds { get; set; }
    
    public IList<long> AttentionNeededReasonIds { get; set; }
    
    /// <summary>
    /// A separate flag from NoAttentionNeededOnly. Both are plain booleans, so nothing in this type
    /// stops both from being true at once.
    /// </summary>
    public bool AttentionNeededOnly { get; set; }
    
    public bool NoAttentionNeededOnly { get; set; }

    public bool CalculateTagCounters { get; set; }

    public bool CalculateAttentionReasonCounters { get; set; }
}
