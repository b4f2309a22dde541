/*
 * Whether a customer ignores the company deposit terms, plus a flag for whether that setting can
 * be managed.
 */
namespace OMS.Models.Shared.Customer.IgnoreDepositTerms
{
    public class CustomerIgnoreDepositTermsInfoDto
    {
        public long CustomerId { get; set; }
        public bool IgnoreCompanyDepositTerms { get; set; }
        public bool CanManage { get; set; }
    }
}
