/*
 * Result of a quick customer save: the saved customer in short form, a name clash flag and a check
 * status.
 */
namespace OMS.Models.Shared.Customer
{
    public class QuickSaveCustomerResultModel
    {
        public CustomerShortDto Customer { get; set; }
        public bool NameIsNotUnique { get; set; }
        public CheckResult Status { get; set; }
    }
}
