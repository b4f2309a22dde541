/*
 * Maps each business document type to the email shortcuts for its number and its counterparty, and
 * builds a fixed token for the tag name. Number and Party each look the type up in their own
 * private table and return null when the type has no entry. PartyLabel is derived from Party, so
 * adding a party shortcut means updating both PartyByType and its switch.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Extensions;

namespace OMS.Shared.Common.Enums.Notifications;

#nullable enable

public static class TagNotificationDocumentShortcuts
{
    public static EmailShortcutType? Number(BusinessObjectType entityType) =>
        NumberByType.TryGetValue(entityType, out var shortcut) ? shortcut : null;

    public static EmailShortcutType? Party(BusinessObjectType entityType) =>
        PartyByType.TryGetValue(entityType, out var shortcut) ? shortcut : null;

    /// <summary>
    /// Only the two display-name shortcuts get a label. A type with no party entry falls to null
    /// through the discard arm; ContainerLoadOrder, for example, has a number shortcut but no
    /// party.
    /// </summary>
    public static string? PartyLabel(BusinessObjectType entityType) =>
        Party(entityType) switch
        {
            EmailShortcutType.CustomerDisplayName => "Customer",
            EmailShortcutType.VendorDisplayName  => "Vendor",
            _                                     => null,
        };

    /// <summary>
    /// This is evaluated once, when the class is initialized. It sits above the tables, and static
    /// initializers run in text order, so it must not call Number or Party, which would still see
    /// null tables.
    /// </summary>
    public static string TagNameToken { get; } =
        $"[{EmailShortcutType.TagName.GetEnumName()}]";

    private static readonly IDictionary<BusinessObjectType, EmailShortcutType> NumberByType =
        new Dictionary<BusinessObjectType, EmailShortcutType>
        {
            [BusinessObjectType.PurchaseOrder]       = EmailShortcutType.PONumber,
            [BusinessObjectType.SaleOrder]           = EmailShortcutType.SONumber,
            [BusinessObjectType.Bill]                = EmailShortcutType.BillNumber,
            [BusinessObjectType.Invoice]             = EmailShortcutType.InvoiceNumber,
            [BusinessObjectType.ShipOrder]           = EmailShortcutType.SHONumber,
            [BusinessObjectType.CustomerCredit]      = EmailShortcutType.CreditNumber,
            [BusinessObjectType.VendorCredit]        = EmailShortcutType.CreditNumber,
            [BusinessObjectType.ContainerLoadOrder]  = EmailShortcutType.ReferenceNumber,
        };

    private static readonly IDictionary<BusinessObjectType, EmailShortcutType> PartyByType =
        new Dictionary<BusinessObjectType, EmailShortcutType>
        {
            [BusinessObjectType.PurchaseOrder]  = EmailShortcutType.VendorDisplayName,
            [BusinessObjectType.SaleOrder]      = EmailShortcutType.CustomerDisplayName,
            [BusinessObjectType.Bill]           = EmailShortcutType.VendorDisplayName,
            [BusinessObjectType.Invoice]        = EmailShortcutType.CustomerDisplayName,
            [BusinessObjectType.ShipOrder]      = EmailShortcutType.CustomerDisplayName,
            [BusinessObjectType.CustomerCredit] = EmailShortcutType.CustomerDisplayName,
            [BusinessObjectType.VendorCredit]   = EmailShortcutType.VendorDisplayName,
        };
}
