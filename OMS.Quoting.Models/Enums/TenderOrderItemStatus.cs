/*
 * Item status on a tender order; None is 0 and so the default, and RejectedByCustomer is 1.
 */
using System.ComponentModel;

namespace OMS.Quoting.Models.Enums
{
    public enum TenderOrderItemStatus
    {
        [Description("None")]
        None,
        [Description("Rejected By Customer")]
        RejectedByCustomer,
    }
}
