using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder.AllocationManagement;

/// <summary>
/// One inventory record offered on the in-stock tab of the allocation manager: the document it
/// came from (Id, Name, BusinessObjectType), where it sits and how much of it is on hand.
/// </summary>
public class SaleOrderAllocationManagementInStockItemModel : NameDto
{
    public long InventoryId { get; set; }
    public DateTime Date { get; set; }
    public string CaseNumber { get; set; }
    public long? LotId { get; set; }
    public string LotNumber { get; set; }
    public DateTime? LotNumberLastSoldDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public long? StoreId { get; set; }
    public string Store { get; set; }
    public string Location { get; set; }
    public InventoryLocationType LocationType { get; set; }
    public string DamageType { get; set; }
    public bool Damaged { get; set; }
    public string UnitOfMeasureName { get; set; }
    public decimal Qty { get; set; }
}
