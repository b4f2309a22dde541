/*
 * Carries search criteria for deposits on top of the report filter base. The criteria are nullable
 * or reference types, so a value left unset stays null rather than zero.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter
{
    public class DepositFilter : BaseReportFilter
    {
        public long? Id { get; set; }
        public long? CustomerId { get; set; }
        public PaymentType? PaymentType { get; set; }
        public string CheckNumber { get; set; }
        /// <summary>
        /// The lower and upper amount bounds are separate, so either one may be null.
        /// </summary>
        public decimal? AmountFrom { get; set; }
        public decimal? AmountTo { get; set; }
        public string DocumentNumber { get; set; }
        public CreditCardTypes? CreditCardType { get; set; }
        public IList<long> PaymentIds { get; set; }
    }
}
