/*
 * Carries two id lists, Ids and ExludeIds, with no logic, and both start null until set.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.PurchaseOrder
{
    public class LoadPurchaseOrderItemsNotLinkedToContainerLoadRelatedSourceInfoModel
    {
        public IList<long> Ids { get; set; }

        public IList<long> ExludeIds { get; set; }
    }
}
