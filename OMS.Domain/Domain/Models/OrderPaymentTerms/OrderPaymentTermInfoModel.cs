/*
 * Holds the figures of an order's payment terms: the total, the deposit as a percent and as an
 * amount, and shipping, each with what is paid and what is still due. The deposit fields are
 * nullable, while the shipping and total amounts due always have a value.
 */
namespace OMS.Domain.Models.OrderPaymentTerms
{
    public class OrderPaymentTermInfoModel
    {
        #region Properties

        public decimal Total { get; set; }
        public decimal? DepositPercent { get; set; }
        public decimal? DepositAmount { get; set; }
        public decimal ShippingAmount { get; set; }
        public decimal? DepositPaidAmount { get; set; }
        public decimal ShippingPaidAmount { get; set; }
        public decimal? DepositDue { get; set; }
        public decimal ShippingAmountDue { get; set; }
        public decimal AmountDue { get; set; }
        #endregion
    }
}
