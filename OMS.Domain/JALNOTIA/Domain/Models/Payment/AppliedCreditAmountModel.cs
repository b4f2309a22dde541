/*
 * Carries one credit amount with its id, the kind of business object it comes from, and a memo.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.Payment
{
    public class AppliedCreditAmountModel : IdModel
    {
        public decimal Amount { get; set; }
        
        public BusinessObjectType SourceType { get; set; }
        
        public string Memo { get; set; }
    }
}
