/*
 * Customer quoting row that adds customer names to the base delivery fields.
 */
namespace OMS.Quoting.Models.QuotingManagement.Customer
{
    public class CustomerQuotingManagementDto : QuotingManagementBaseDto
    {
        public string CustomerName { get; set; }

        public string CustomerDisplayName { get; set; }
    }
}
