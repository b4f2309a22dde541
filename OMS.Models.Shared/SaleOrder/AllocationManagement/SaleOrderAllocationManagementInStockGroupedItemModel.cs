using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder.AllocationManagement;

/// <summary>
/// A row of the in-stock tab built by grouping in-stock records. InventoryInfos keeps each
/// merged record's inventory id and quantity, so a reservation on the row can be split back over
/// the records.
/// </summary>
public class SaleOrderAllocationManagementInStockGroupedItemModel : NameDto
{
    /// <summary>
    /// LotIds starts empty because grouping appends to it instead of assigning it.
    /// </summary>
    public SaleOrderAllocationManagementInStockGroupedItemModel()
    {
        LotIds = new List<long>();
    }

    public DateTime Date { get; set; }
    public string CaseNumber { get; set; }
    public string LotNumber { get; set; }
    public IList<string> LotNumbers { get; set; }
    public IList<long> LotIds { get; set; }
    public DateTime? LotNumberLastSoldDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public long? StoreId { get; set; }
    public string Store { get; set; }
    public string Location { get; set; }
    public InventoryLocationType LocationType { get; set; }

    /// <summary>
    /// True for rows in a storage (not pick) location; Storage is the zero value, so an unset
    /// type counts as storage.
    /// </summary>
    public bool IsStorageLocation => LocationType == InventoryLocationType.Storage;

    public string DamageType { get; set; }
    public string UnitOfMeasureName { get; set; }
    public decimal Qty { get; set; }
    public decimal? ReservedQty { get; set; }
    public IList<KeyValuePair<long, decimal>> InventoryInfos { get; set; }
}
