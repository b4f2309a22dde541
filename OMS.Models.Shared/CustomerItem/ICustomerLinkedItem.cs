/*
 * Item linked to a customer, with pricing detail: the selected price level type, price and
 * discount, the item's price settings and its cost figures.
 */
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Pricing;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.CustomerItem
{
    public interface ICustomerLinkedItem : IPriceLevelDisplay
    {
        bool IsParentItem { get; set; }

        UnitOfMeasureDto UnitOfMeasure { get; set; }

        PriceLevelType SelectedPriceLevelType { get; set; }

        decimal? SelectedPriceLevelSellingPrice { get; set; }

        decimal? SelectedPriceLevelDiscount { get; set; }

        IList<ItemPriceLevelDto> PriceSettings { get; set; }

        /// <summary>
        /// Each cost figure has a matching InUom property. ListCost and ListCostInUom are nullable,
        /// while the average and item costs are not.
        /// </summary>
        decimal AvgCost { get; set; }

        decimal ItemCost { get; set; }

        decimal? ListCost { get; set; }

        decimal? ListCostInUom { get; set; }

        decimal AvgCostInUom { get; set; }

        decimal ItemCostInUom { get; set; }
    }
}
