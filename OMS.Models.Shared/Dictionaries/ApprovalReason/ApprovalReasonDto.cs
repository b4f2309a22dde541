/*
 * Adds two flags to NameDescriptionDto that mark whether the reason applies to sale orders,
 * purchase orders or both.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.ApprovalReason
{
    public class ApprovalReasonDto : NameDescriptionDto
    {
        public bool UseWithSaleOrder { get; set; }
        public bool UseWithPurchaseOrder { get; set; }
    }
}
