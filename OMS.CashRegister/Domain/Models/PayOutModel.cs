/*
 * Carries a payout's register, target account, customer, check details, amount and reason, plus
 * register and vendor payout details, a date and a checking account type.
 */
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Base;

namespace OMS.CashRegister.Domain.Models
{
    public class PayOutModel : IdModel
    {
        /// <summary>
        /// CashRegisterMapper.MapPayOut reads Id.Value from this and from ChartOfAccount, so both
        /// must hold an Id before saving.
        /// </summary>
        public CashRegisterDto CashRegister { get; set; }

        public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

        public CustomerWithTypeShortInfoModel Customer { get; set; }
        public CheckModel CheckModel { get; set; }

        /// <summary>
        /// Null when no amount is given; MapPayOut sends null as zero.
        /// </summary>
        public decimal? Amount { get; set; }

        public string Reason { get; set; }

        public PayOutsCashRegisterPayOutModel CashRegisterPayOut { get; set; }

        public PayOutsVendorPayoutModel VendorPayOut { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// Checking account type of the warehouse account the payout is made from.
        /// </summary>
        public long? CheckingAccountType { get; set; }
    }
}
