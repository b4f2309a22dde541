/*
 * Holds one case: its identifier, its editable quantity and an optional index that range
 * assignment needs.
 */
using System;

namespace OMS.ViewModels.Packing.CaseAllocation.Models
{
    public class CaseAllocationItemModel
    {
        public Guid UniqueIdentifier { get; set; }
        public decimal? Qty { get; set; }
        public int? CaseIndex { get; set; }

        public CaseAllocationItemModel()
        {
        }
    }
}
