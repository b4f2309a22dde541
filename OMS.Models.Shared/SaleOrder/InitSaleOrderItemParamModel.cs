/*
 * Item cost and quantity inputs for starting a sale order item, with an optional rate per piece
 * and case pack.
 */
using OMS.Models.Shared.Item.Item;

namespace OMS.Models.Shared.SaleOrder
{
    public class InitSaleOrderItemParamModel : ItemCostQtyDto
    {
        public decimal? RatePerPiece { get; set; }
        public decimal? CasePack { get; set; }
    }
}
