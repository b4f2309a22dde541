using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// One page of search results and how many there are in all.
    /// </summary>
    public class SearchResponseModel<T>
    {
        public IList<T> Items { get; set; } = new List<T>();

        public int TotalCount { get; set; }
    }

    /// <summary>
    /// An order line found by a search: its id and item name.
    /// </summary>
    public class OperationListItemModel : NameDto
    {
    }
}
