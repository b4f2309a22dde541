/*
 * Ways to merge duplicate inventory count rows, valued 0 to 2, each labelled by a Name attribute.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Domain.Models.InventoryCount
{
    public enum InventoryCountOrderMergeItemsAction
    {
        [Name("Merge and sum qty")]
        SumQty = 0,

        [Name("Merge and use qty from the first row")]
        UseFirstRowQty,

        [Name("Merge and use qty from the last row")]
        UseLastRowQty,

    }
}
