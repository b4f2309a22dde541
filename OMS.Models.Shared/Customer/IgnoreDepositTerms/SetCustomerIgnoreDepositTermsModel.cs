/*
 * Request to turn ignoring of company deposit terms on or off with a reason. It reuses the account
 * lock scope type and has a selected-customer list that starts empty.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer.IgnoreDepositTerms
{
    public class SetCustomerIgnoreDepositTermsModel
    {
        public long CustomerId { get; set; }
        public bool IgnoreCompanyDepositTerms { get; set; }
        public string Reason { get; set; }
        public OMS.Shared.Common.Enums.AccountLockScopeType ScopeType { get; set; }
        public IList<long> SelectedCustomerIds { get; set; } = new List<long>();
    }
}
