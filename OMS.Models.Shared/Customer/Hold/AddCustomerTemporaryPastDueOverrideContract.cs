/*
 * Asks for a temporary past-due override on one customer for a number of days, with a reason.
 */
namespace OMS.Models.Shared.Customer.Hold
{
    public class AddCustomerTemporaryPastDueOverrideContract
    {
        public long CustomerId { get; set; }
        public int AmountOfDays { get; set; }
        public string Reason { get; set; }
    }
}
