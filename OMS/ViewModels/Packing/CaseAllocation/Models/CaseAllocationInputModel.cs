/*
 * Carries the dialog input: a view-only flag, the total that case quantities are checked against,
 * a maximum case quantity, and the cases to edit.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.Packing.CaseAllocation.Models
{
    public class CaseAllocationInputModel
    {
        public bool IsView { get; set; }
        public decimal Qty { get; set; }
        public decimal MaxCaseQty { get; set; }
        public IList<CaseAllocationItemModel> Cases { get; set; }

        public CaseAllocationInputModel()
        {
        }
    }
}
