/*
 * Lists the ways a payment can be reallocated, each tagged with identical Description and Name
 * labels. Values are implicit, starting from Check at 0, so declaration order sets the numbers.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Payment
{
    public enum PaymentReallocationType
    {
        [Description("Check")]
        [Name("Check")]
        Check,
        [Description("ACH")]
        [Name("ACH")]
        Ach,
        [Description("Wire")]
        [Name("Wire")]
        Wire,
        [Description("Credit Memo")]
        [Name("Credit Memo")]
        CreditMemo,
        [Description("On Account")]
        [Name("On Account")]
        OnAccount,
        [Description("Other")]
        [Name("Other")]
        Other
    }
}
