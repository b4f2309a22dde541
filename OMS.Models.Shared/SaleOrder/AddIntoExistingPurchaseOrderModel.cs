/*
 * Describes an existing purchase order that sale order items can be added to. The item ids arrive
 * as one semicolon-joined string and are turned into a list by Map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.PurchaseOrder;
using Newtonsoft.Json;

namespace OMS.Models.Shared.SaleOrder;

public class AddIntoExistingPurchaseOrderModel : NameDto
{
    public AddIntoExistingPurchaseOrderModel()
    {
        SaleOrderItemIds = new List<long>();
    }

    public DateTime? PoDate { get; set; }
    public DateTime? ExpectedDate { get; set; }
    public PurchaseOrderStatus Status { get; set; }
    public string WarehouseName { get; set; }
    public long? VendorId { get; set; }
    public string VendorName { get; set; }
    public bool IsDropShip { get; set; }
    
    [JsonIgnore]
    public string SaleOrderItemIdsStr { get; set; }
    public IList<long> SaleOrderItemIds { get; set; }

    /// <summary>
    /// Call after SaleOrderItemIdsStr is filled, because Map replaces the whole list. For example,
    /// "5;7;;5" drops the empty entry and the repeat and gives [5, 7]. A null string gives an empty
    /// list, and a non-numeric part makes long.Parse throw.
    /// </summary>
    public void Map()
    {
        SaleOrderItemIds = SaleOrderItemIdsStr?.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries)
            .Distinct()
            .Select(long.Parse)
            .ToList() ?? new List<long>();
    }
}
