/*
 * Keeps one table from document type to the recipient roles that tag notifications may use for it.
 * Being a key in that table is what makes a type supported. All, IsSupported and SupportedRoles
 * read only that table, so adding a key updates all three.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.Enums.Notifications;

/// <summary>
/// The fixed set of business document types that participate in tag collaboration,
/// with the recipient roles supported for each.
/// </summary>
public static class TagNotificationSupportedDocumentTypes
{
    /// <summary>
    /// Every supported type gets these three roles. Some entries below OR in more flags, adding the
    /// sales-rep or assigned-user roles.
    /// </summary>
    private const TagNotificationRecipientRole Base = TagNotificationRecipientRole.DocumentCreatedBy
                                                      | TagNotificationRecipientRole.TagAssignedBy
                                                      | TagNotificationRecipientRole.TaskAssignedTo;

    private static readonly IDictionary<BusinessObjectType, TagNotificationRecipientRole> RolesByType =
        new Dictionary<BusinessObjectType, TagNotificationRecipientRole>
        {
            [BusinessObjectType.Bill]                 = Base,
            [BusinessObjectType.PurchaseOrder]        = Base,
            [BusinessObjectType.VendorCredit]         = Base,
            [BusinessObjectType.ShipOrder]            = Base,
            [BusinessObjectType.ContainerLoadOrder]   = Base,
            [BusinessObjectType.Lead]                 = Base,
            [BusinessObjectType.CustomerCredit]       = Base | TagNotificationRecipientRole.DocumentSalesRep,
            [BusinessObjectType.Invoice]              = Base | TagNotificationRecipientRole.DocumentSalesRep,
            [BusinessObjectType.SaleOrder]            = Base
                                                      | TagNotificationRecipientRole.DocumentSalesRep
                                                      | TagNotificationRecipientRole.DocumentAssignedUser,
        };

    /// <summary>
    /// Copied once from the keys when the type is initialized. This relies on RolesByType being
    /// declared above it: static initializers run in text order, and a null table here would make
    /// type initialization fail.
    /// </summary>
    public static IReadOnlyList<BusinessObjectType> All { get; } = RolesByType.Keys.ToList();

    public static bool IsSupported(BusinessObjectType entityType) =>
        RolesByType.ContainsKey(entityType);

    /// <summary>
    /// An unsupported type yields None rather than throwing, so callers can test the result against
    /// a role flag directly.
    /// </summary>
    public static TagNotificationRecipientRole SupportedRoles(BusinessObjectType entityType) =>
        RolesByType.TryGetValue(entityType, out var roles) ? roles : TagNotificationRecipientRole.None;
}
