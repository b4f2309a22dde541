/*
 * Contract for one row of the purchase order request list, gathering the requests for an item and
 * vendor together with cost, quantity, source, customer and classification data. It extends
 * IIdModel and IContainsWarehouse.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest
{
    public interface IPurchaseOrderRequestListItemDto : IIdModel, IContainsWarehouse
    {
        long RowsCount { get; set; }
        long? ItemId { get; set; }
        string ItemName { get; set; }
        /// <summary>
        /// Customers, RequestIds, RequestNumbers, Sources and CustomerPOs have only getters, so
        /// callers can fill these lists but cannot assign new ones.
        /// </summary>
        IList<NameDto> Customers { get; }
        long? VendorId { get; set; }
        string VendorName { get; set; }
        decimal Count { get; set; }
        VendorListDto Vendor { get; set; }
        IList<long> RequestIds { get; }
        IList<string> RequestNumbers { get; }
        PurchaseOrderRequestType? RequestType { get; set; }
        DateTime? RequestDate { get; set; }
        DateTime? PODate { get; set; }
        decimal ItemCost { get; set; }
        ItemType ItemType { get; set; }
        /// <summary>
        /// TotalCost is read-only, so the implementing class supplies or computes its value and
        /// callers cannot set it.
        /// </summary>
        decimal TotalCost { get; }
        decimal SourceAmount { get; set; }
        IList<NameDto> Sources { get; }
        IList<NameDto> CustomerPOs { get; }
        bool IsDropShip { get; set; }
        bool IsExpenseItem { get; set; }
        long SOCount { get; set; }
        string Description { get; set; }
        string UnitOfMeasureName { get; set; }
        long? UnitOfMeasureId { get; set; }
        long? TruckTypeId { get; set; }
        decimal QuantityOnPurchaseOrders { get; set; }
        decimal TotalQuantityOnPurchaseOrders { get; set; }
        string CreatedBy { get; set; }
        IList<NameDescriptionDto> Categories { get; set; }
        IList<BrandDto> Brands { get; set; }
    }
}
