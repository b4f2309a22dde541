/*
 * Recipient roles as bit flags, so one value can select several roles; for example
 * DocumentCreatedBy | TaskAssignedTo is 1 + 16 = 17, and a role is tested with HasFlag or a
 * bitwise AND.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Notifications;

[Flags]
public enum TagNotificationRecipientRole
{
    [Name("None")]
    [Description("None")]
    None = 0,

    [Name("Document Created By")]
    [Description("Document Created By")]
    DocumentCreatedBy = 1 << 0,

    [Name("Document Sales Rep")]
    [Description("Document Sales Rep")]
    DocumentSalesRep = 1 << 1,

    [Name("User Who Assigned Tag")]
    [Description("User Who Assigned Tag")]
    TagAssignedBy = 1 << 2,

    [Name("Assigned User")]
    [Description("Assigned User")]
    DocumentAssignedUser = 1 << 3,

    [Name("Task Assigned To")]
    [Description("Task Assigned To")]
    TaskAssignedTo = 1 << 4,

    /// <summary>
    /// Jumps to 128, leaving the bits for 32 and 64 unused; these last three members carry only a
    /// Description.
    /// </summary>
    [Description("Contact")]
    Contact = 128,
    [Description("Requester Client")]
    RequesterClient = 256,
    [Description("Requester Company")]
    RequesterCompany = 512,
}
