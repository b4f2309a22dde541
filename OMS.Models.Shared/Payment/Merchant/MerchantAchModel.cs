/*
 * Holds the check details for an ACH payment: check number, name, routing number and account.
 */
namespace OMS.Models.Shared.Payment.Merchant
{
    public class MerchantAchModel
    {
        public string CheckNumber { get; set; }

        public string Name { get; set; }

        public string RoutingNumber { get; set; }

        public string Account { get; set; }
    }
}
