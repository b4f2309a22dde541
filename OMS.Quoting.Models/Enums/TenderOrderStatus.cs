/*
 * Tender order statuses, each with a display description; Pending through Draft (0 to 5) also
 * carry a StatusColor attribute, while Completed onward carry none.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Quoting.Models.Enums
{
    public enum TenderOrderStatus
    {
        [Description("Pending")]
        [StatusColor("#2196F3")]
        Pending = 0,
        /// <summary>
        /// ApprovedByManager and ApprovedByCustomer share the description "Approved" and the same
        /// color value, so displays built from these attributes cannot tell them apart.
        /// </summary>
        [Description("Approved")]
        [StatusColor("#4CAF50")]
        ApprovedByManager = 1,
        [Description("Rejected")]
        [StatusColor("#F44336")]
        Rejected = 2,
        [Description("Closed")]
        [StatusColor("#757575")]
        Closed = 3,
        [Description("Approved")]
        [StatusColor("#4CAF50")]
        ApprovedByCustomer = 4,
        [Description("Draft")]
        [StatusColor("#757575")]
        Draft = 5,

        [Description("Completed")]
        Completed = 6,
        [Description("Purchase Order Generated")]
        PurchaseOrderGenerated = 7,
        [Description("Preorder")]
        Preorder = 8,
        /// <summary>
        /// None is 9, not 0, so an unset TenderOrderStatus reads as Pending.
        /// </summary>
        [Description("None")]
        None = 9,
        [Description("New")]
        New = 10,
        [Description("Open")]
        Open = 11,
        [Description("Received")]
        Received = 12,
        [Description("Manage Order Items")]
        ManageOrderItems = 13,
        [Description("Quoted")]
        Quoted = 14,
    }
}
