/*
 * Extension methods on CompanySettingsDto that return the company's automatic CC or BCC address
 * for a given BusinessObjectType. Both methods work the same way: null settings give null, and
 * otherwise a switch expression reads one string property per document type. Any type without its
 * own case also gives null. The methods share no state and can be called in any order.
 */
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Extensions;

public static class CompanySettingsAutoCopyExtensions
{
    /// <summary>
    /// Returns the automatic CC address for a document type, or null when settings are null or the
    /// type has none.
    /// </summary>
    public static string GetAutoCcEmail(this CompanySettingsDto settings, BusinessObjectType documentType)
    {
        // An extension method can be called on a null receiver, so this check returns null instead
        // of throwing a NullReferenceException.
        if (settings is null)
        {
            return null;
        }

        // The value is returned as stored and may itself be null or empty. For example, Invoice
        // yields settings.InvoiceAutoCcEmail unchecked. RouteTrackingGeoFenceEvent reads the
        // ShipmentLoadTracking property, so the two names do not match.
        return documentType switch
        {
            BusinessObjectType.SaleOrder => settings.SaleOrderAutoCcEmail,
            BusinessObjectType.ShipOrder => settings.ShipOrderAutoCcEmail,
            BusinessObjectType.PickOrder => settings.PickOrderAutoCcEmail,
            BusinessObjectType.Invoice => settings.InvoiceAutoCcEmail,
            BusinessObjectType.CustomerCredit => settings.CustomerCreditAutoCcEmail,
            BusinessObjectType.TransferOrder => settings.TransferOrderAutoCcEmail,
            BusinessObjectType.PurchaseOrder => settings.PurchaseOrderAutoCcEmail,
            BusinessObjectType.RouteTrackingGeoFenceEvent => settings.ShipmentLoadTrackingAutoCcEmail,
            BusinessObjectType.ItemReceipt => settings.ItemReceiptAutoCcEmail,
            BusinessObjectType.Bill => settings.BillAutoCcEmail,
            BusinessObjectType.VendorCredit => settings.VendorCreditAutoCcEmail,
            _ => null
        };
    }

    /// <summary>
    /// Same type to setting map as GetAutoCcEmail but for BCC; keep the two in step.
    /// </summary>
    public static string GetAutoBccEmail(this CompanySettingsDto settings, BusinessObjectType documentType)
    {
        if (settings is null)
        {
            return null;
        }

        // A type listed in one switch but not the other gets an address from one method and null
        // from the other.
        return documentType switch
        {
            BusinessObjectType.SaleOrder => settings.SaleOrderAutoBccEmail,
            BusinessObjectType.ShipOrder => settings.ShipOrderAutoBccEmail,
            BusinessObjectType.PickOrder => settings.PickOrderAutoBccEmail,
            BusinessObjectType.Invoice => settings.InvoiceAutoBccEmail,
            BusinessObjectType.CustomerCredit => settings.CustomerCreditAutoBccEmail,
            BusinessObjectType.TransferOrder => settings.TransferOrderAutoBccEmail,
            BusinessObjectType.PurchaseOrder => settings.PurchaseOrderAutoBccEmail,
            BusinessObjectType.RouteTrackingGeoFenceEvent => settings.ShipmentLoadTrackingAutoBccEmail,
            BusinessObjectType.ItemReceipt => settings.ItemReceiptAutoBccEmail,
            BusinessObjectType.Bill => settings.BillAutoBccEmail,
            BusinessObjectType.VendorCredit => settings.VendorCreditAutoBccEmail,
            _ => null
        };
    }
}
