/*
 * Pallet overview result made of a header, per-topic blocks for inventory, receipts, customer,
 * ship-to, schedule, production, purchase and availability, and item and allocation lists.
 */
using OMS.Models.Shared.Dictionaries.Brand;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletOverviewResultDto
{
    public long? PalletId { get; set; }
    public PalletOverviewHeaderDto Header { get; set; }

    public PalletOverviewInventoryBlock Inventory { get; set; }
    public PalletOverviewReceivedBlock Received { get; set; }

    public PalletOverviewCustomerBlock Customer { get; set; }

    public PalletOverviewShipAddressBlock ShipTo { get; set; }

    public PalletOverviewScheduleBlock ScheduleInfo { get; set; }

    /// <summary>
    /// A list, unlike the single blocks, so one pallet can show several production entries.
    /// </summary>
    public IList<PalletOverviewProductionBlock> Production { get; set; }

    public PalletOverviewPurchaseBlock Purchase { get; set; }
    public PalletOverviewAvailableBlock Available { get; set; }

    public IList<PalletOverviewItemDto> Items { get; set; }
    public IList<PalletOverviewAllocationDto> Allocations { get; set; }
}

public class PalletOverviewScheduleBlock
{
    /// <summary>
    /// Requested and scheduled ship dates are both optional.
    /// </summary>
    public DateTime? RequestedShipDate { get; set; }
    public DateTime? ScheduledDate { get; set; }
}

public class PalletOverviewShipAddressBlock
{
    public string ShipTo { get; set; }
}
