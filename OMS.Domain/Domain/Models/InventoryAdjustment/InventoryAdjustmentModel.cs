/*
 * Holds the header of an inventory adjustment as an IdModel that also implements IBaseOrderModel,
 * with its lines in OrderItems. It carries quantity figures such as total in stock, on hand,
 * allocated and new quantity, case packing values, the value and average cost before the
 * adjustment, and links to inventory count order items and requests. No member computes anything,
 * so every value comes from whoever fills the model.
 */
using OMS.Domain.Models.InventoryAdjustment;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models.Order;
using System;
using System.Collections.Generic;
using OMS.Domain.Models.Item.InventoryAdjustment;

namespace OMS.Domain.Models.InventoryAdjustment
{
    public class InventoryAdjustmentModel : IdModel, IBaseOrderModel<InventoryAdjustmentItemModel>
    {
        public DateTime? Date { get; set; }
        public long? AccountId { get; set; }
        public long? ItemId { get; set; }
        /// <summary>
        /// These non-nullable decimals default to 0 when unset, while UnitPerCase and NumberOfCases
        /// stay null until given.
        /// </summary>
        public decimal TotalQtyInStock { get; set; }
        public decimal QtyOnHand { get; set; }
        public decimal Allocated { get; set; }
        public decimal NewQty { get; set; }
        public decimal? UnitPerCase { get; set; }
        public decimal? NumberOfCases { get; set; }
        public string Memo { get; set; }
        public long? CreatorId { get; set; }
        public decimal OriginalValue { get; set; }
        public decimal OriginalAvarageItemCost { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public InventoryLocationDto InventoryLocation { get; set; }
        /// <summary>
        /// Id lists have no initialiser and are null until assigned, so check them before
        /// iterating.
        /// </summary>
        public IList<long> InventoryCountOrderItemIds { get; set; }
        public SyncAdjustmentQBType SyncAdjustmentQbType { get; set; }
        public long? AddedById { get; set; }
        /// <summary>
        /// Paired with AddedById; when unset it holds the enum's zero value.
        /// </summary>
        public BusinessObjectType AddedByType { get; set; }
        public IList<InventoryAdjustmentPackingItemDto> PackingItems { get; set; }
        public IList<long> InventoryCountRequestIds { get; set; }

        public string Number { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Total { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public CartonCBMRuleDto CartonCBMRule { get; set; }
        public IList<InventoryAdjustmentItemModel> OrderItems { get; set; }
    }
}
