/*
 * Bundles what saving a shipping order takes: the order contract, its item contracts and the
 * CloseDropshipType choice.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ItemShipping.Save
{
    public class ItemShippingOrderSaveParam
    {
        public ItemShippingOrderSaveContract Contract { get; set; }
        public IList<ItemShippingOrderItemSaveContract> Items { get; set; }
        public CloseDropshipType CloseDropshipType { get; set; }
    }
}
