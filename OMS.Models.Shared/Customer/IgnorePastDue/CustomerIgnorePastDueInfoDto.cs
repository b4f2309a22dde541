/*
 * Whether a customer ignores past-due status, plus a flag for whether that setting can be managed.
 */
namespace OMS.Models.Shared.Customer.IgnorePastDue
{
    public class CustomerIgnorePastDueInfoDto
    {
        public long CustomerId { get; set; }
        public bool IgnorePastDue { get; set; }
        public bool CanManage { get; set; }
    }
}
