/*
 * An invoice prepayment with a number and an optional amount; ToString returns the number
 * unchanged.
 */
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.CustomerCredit
{
    public class InvoicePrepaymentInfoModel : IdModel
    {
        public string Number { get; set; }
        public decimal? Amount { get; set; }

        public override string ToString()
        {
            return Number;
        }
    }
}
