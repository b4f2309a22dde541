/*
 * Purchase order list row contract that extends IIdModel with lists of linked documents and
 * customers.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.PurchaseOrder
{
    public interface IPurchaseOrderListItemDto : IIdModel
    {
        IList<NameDto> LinkedDocuments { get; set; }
        IList<NameDto> Customers { get; set; }
    }
}
