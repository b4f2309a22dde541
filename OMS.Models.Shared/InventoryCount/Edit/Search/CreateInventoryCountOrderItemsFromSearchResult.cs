/*
 * Returns count rows built from a search, or an error flag with its message.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.InventoryCount.Edit.Search
{
    public class CreateInventoryCountOrderItemsFromSearchResult
    {
        public bool HasError { get; set; }
        public string ErrorMessage { get; set; }
        public IList<InventoryCountOrderItemDto> Items { get; set; }
    }
}
