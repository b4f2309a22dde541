/*
 * Groups three item lists for a sale order: substituted items, related items and invoice items.
 */
using OMS.Models.Shared.Item.Item.RelatedItem;
using OMS.Models.Shared.Item.Item.SubstitutedItem;

namespace OMS.Models.Shared.Item.Item.SaleOrder;

public class SaleOrderListItemsInfoDto
{
    public IList<ItemSubstitutedItemDisplayDto> SubstitutedItems { get; set; }
    public IList<ItemRelatedItemDisplayDto> RelatedItems { get; set; }
    public IList<ItemInvoiceDto> InvoiceItems { get; set; }
}
