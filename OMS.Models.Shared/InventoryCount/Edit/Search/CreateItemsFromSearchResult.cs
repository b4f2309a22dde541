/*
 * Returns count rows built from a search plus an optional error message; the constructor starts
 * Items as an empty list.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.InventoryCount.Edit.Search
{
    public class CreateItemsFromSearchResult
    {
        public CreateItemsFromSearchResult()
        {
            Items = new List<InventoryCountOrderItemDto>();
        }

        public IList<InventoryCountOrderItemDto> Items { get; set; }
        public string ErrorMessage { get; set; }
    }
}
