/*
 * Fills in each status-bearing document's display text and colour from its raw ObjectStatus,
 * choosing the status enum by the document's Type. InitStatuses walks the sequence once and
 * changes each document in place through StatusValue and StatusColor, so it must run before those
 * two properties are read. Documents with no ObjectStatus, or whose Type matches none of the
 * business object types listed, keep whatever values they already had.
 */
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.QuoteRequest;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;

namespace OMS.Models.Shared.Extensions
{
    /// <summary>
    /// Home of InitStatuses, which fills status display fields on sequences of IStatusDocument.
    /// </summary>
    public static class StatusDocumentExtensions
    {
        /// <summary>
        /// For each document, the raw ObjectStatus is cast to the status enum for its Type.
        /// StatusValue then gets that value's display name, and StatusColor gets the result of
        /// GetEnumColor. For example, a PurchaseOrder document matches none of the separate checks,
        /// passes the chain's earlier branches, and takes the PurchaseOrder branch.
        /// </summary>
        public static void InitStatuses(this IEnumerable<IStatusDocument> documents)
        {
            // The sequence is enumerated once. A null sequence throws as soon as foreach starts.
            foreach (IStatusDocument document in documents)
            {
                // When ObjectStatus is null, nothing is read from or written to this document.
                if (document.ObjectStatus.HasValue)
                {
                    // Container Load Order
                    if (document.Type == BusinessObjectType.ContainerLoadOrder)
                    {
                        // The cast does not check range, so a value outside
                        // ContainerLoadOrderStatus still reaches the display helpers unchanged,
                        // and the same holds for every branch below.
                        ContainerLoadOrderStatus status = (ContainerLoadOrderStatus)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<ContainerLoadOrderStatus>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Vendor Credits
                    if (document.Type == BusinessObjectType.VendorCredit)
                    {
                        // This check and the ones for container load orders, customer credits,
                        // bills and the first item receipt are separate ifs. Each one is tested
                        // for every document, whatever the others matched.
                        VendorCreditStatus status = (VendorCreditStatus)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<VendorCreditStatus>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Customer Credits
                    if (document.Type == BusinessObjectType.CustomerCredit)
                    {
                        CustomerCreditStatus status = (CustomerCreditStatus)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<CustomerCreditStatus>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Bill
                    if (document.Type == BusinessObjectType.Bill)
                    {
                        // Bill documents read their status through BillType.
                        BillType status = (BillType)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<BillType>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Item Receipt
                    if (document.Type == BusinessObjectType.ItemReceipt)
                    {
                        ItemReceiptStatus status = (ItemReceiptStatus)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<ItemReceiptStatus>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Sale Order
                    if (document.Type == BusinessObjectType.SaleOrder)
                    {
                        // From here down, the checks form one else-if chain, so at most one of
                        // these branches runs. It runs even when one of the separate ifs above has
                        // already matched.
                        SaleOrderStatus status = (SaleOrderStatus)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<SaleOrderStatus>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Ship Order
                    else if (document.Type == BusinessObjectType.ShipOrder)
                    {
                        ShipOrderStatus status = (ShipOrderStatus)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<ShipOrderStatus>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Item Receipt
                    else if (document.Type == BusinessObjectType.ItemReceipt)
                    {
                        // An ItemReceipt document reaches this branch after the separate
                        // ItemReceipt check above, so its fields are written twice with the same
                        // values.
                        ItemReceiptStatus status = (ItemReceiptStatus)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<ItemReceiptStatus>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Transfer Order
                    else if (document.Type == BusinessObjectType.TransferOrder)
                    {
                        TransferOrderStatus status = (TransferOrderStatus)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<TransferOrderStatus>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Assembly Order
                    else if (document.Type == BusinessObjectType.AssemblyOrder)
                    {
                        AssemblyOrderStatus status = (AssemblyOrderStatus)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<AssemblyOrderStatus>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Invoice
                    else if (document.Type == BusinessObjectType.Invoice)
                    {
                        // Invoices, like bills, read their status through InvoiceType.
                        InvoiceType status = (InvoiceType)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<InvoiceType>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Purchase Order
                    else if (document.Type == BusinessObjectType.PurchaseOrder)
                    {
                        PurchaseOrderStatus status = (PurchaseOrderStatus)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<PurchaseOrderStatus>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Work Order
                    else if (document.Type == BusinessObjectType.WorkOrder)
                    {
                        WorkOrderStatus status = (WorkOrderStatus)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<WorkOrderStatus>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Quote Request
                    else if (document.Type == BusinessObjectType.QuoteRequest)
                    {
                        // Quote requests map ObjectStatus to QuoteRequestBucket.
                        QuoteRequestBucket status = (QuoteRequestBucket)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<QuoteRequestBucket>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                    // Pick Order
                    else if (document.Type == BusinessObjectType.PickOrder)
                    {
                        // Pick orders are the last branch, so any Type not named in these checks
                        // leaves StatusValue and StatusColor unchanged.
                        var status = (PickOrderStatus)document.ObjectStatus.Value;
                        document.StatusValue = AttributeHelper.GetDisplayName<PickOrderStatus>(status);
                        document.StatusColor = status.GetEnumColor();
                    }
                }
            }
        }
    }
}
