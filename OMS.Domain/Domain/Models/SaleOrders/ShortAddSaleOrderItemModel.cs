/*
 * Carries the input for adding one selling item to a sale order: the item, an optional quantity
 * and rate, pricing and unit choices, and any dimension group and related items. Ordered and Rate
 * are nullable, while PriceLevelType always holds a value.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.Item.RelatedItem;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.SaleOrders
{
    public class ShortAddSaleOrderItemModel
    {
        public SellingItemModel Item { get; set; }
        
        public decimal? Ordered { get; set; }
        
        public decimal? Rate { get; set; }
        
        public PriceLevelType PriceLevelType { get; set; }
        
        public UnitOfMeasureDto UnitOfMeasure { get; set; }        
        
        public DimensionGroupModel OtherDimensionsGroup { get; set; }

        public IList<ItemRelatedItemDisplayDto> RelatedItems { get; set; }
    }
}
