/*
 * Adds a description to the id and quantity pair of IdQtyDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Model
{
    public class SubstitutedItemModel : IdQtyDto
    {
        public string Description { get; set; }
    }
}
