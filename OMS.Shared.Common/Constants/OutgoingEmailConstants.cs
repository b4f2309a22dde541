/*
 * Lists the nineteen document types supported for outgoing email, typed as IReadOnlyList so
 * holders of the field see no add or remove members.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Shared.Common.Constants;

public static class OutgoingEmailConstants
{
    /// <summary>
    /// Any check against this list treats a document type that is not listed as unsupported.
    /// </summary>
    public static readonly IReadOnlyList<BusinessObjectType> SupportedDocumentTypes =
        new List<BusinessObjectType>
        {
            BusinessObjectType.SaleOrder,
            BusinessObjectType.Estimate,
            BusinessObjectType.ShipOrder,
            BusinessObjectType.Invoice,
            BusinessObjectType.PurchaseOrder,
            BusinessObjectType.Payment,
            BusinessObjectType.CustomerPaymentLink,
            BusinessObjectType.PaymentRequest,
            BusinessObjectType.CustomerStatement,
			BusinessObjectType.VendorPayment,
            BusinessObjectType.ItemReceipt,
            BusinessObjectType.ContainerLoadOrder,
            BusinessObjectType.Bill,
            BusinessObjectType.CustomerCredit,
            BusinessObjectType.VendorCredit,
            BusinessObjectType.TransferOrder,
            BusinessObjectType.PickOrder,
            BusinessObjectType.ItemShippingOrder,
            BusinessObjectType.RateQuote,
        };
}
