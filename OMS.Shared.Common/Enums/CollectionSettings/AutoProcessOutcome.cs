/*
 * Results of one automatic collection processing run for a customer. Ran (1) means it went ahead,
 * and 2 to 11 name why it stopped or failed. There is no 0 member, so an unset value matches none
 * of them.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionSettings
{
    public enum AutoProcessOutcome
    {
        [Description("Ran")]
        Ran = 1,

        [Description("Customer missing or deleted")]
        CustomerMissing = 2,

        [Description("Customer is paused")]
        Paused = 3,

        [Description("Already ran today")]
        AlreadyRanToday = 4,

        [Description("Not due yet")]
        NotDue = 5,

        [Description("No invoices match the rule")]
        NoInvoicesMatchRule = 6,

        [Description("Nothing left owing")]
        NothingLeftOwing = 7,

        [Description("No payment method selected")]
        NoPaymentMethod = 8,

        /// <summary>
        /// Values 8 to 11 concern the payment method, the merchant setup, the environment and the
        /// charge itself.
        /// </summary>
        [Description("Merchant account not configured")]
        MerchantNotConfigured = 9,

        [Description("Payment processing is not Live in this environment")]
        ProcessingNotLive = 10,

        [Description("The charge was declined")]
        ChargeDeclined = 11
    }
}
