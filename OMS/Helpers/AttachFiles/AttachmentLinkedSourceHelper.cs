/*
 * Builds the linked attachment sources shown for an invoice, bill, ship order or item receipt;
 * each entry pairs a source id with its storage source type. Every list goes through Build, which
 * drops null ids and repeats within one source type. A null model, or a null item list where one
 * is read, gives null rather than an empty array.
 */
using System;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.ItemReceipt;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Files;
using OMS.Shared.Common.Enums.Storage;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Helpers.AttachFiles
{
    public static class AttachmentLinkedSourceHelper
    {
        public static LinkedAttachmentSourceModel[] ForInvoice(InvoiceModel model)
        {
            if (model?.OrderItems == null)
                return null;

            var saleOrderIds = model.OrderItems.Select(x => x.SaleOrderId);
            var result = new List<LinkedAttachmentSourceModel>();

            result.AddRange(Build(saleOrderIds, StorageSourceType.SaleOrder));
            // ItemReceiptIds may be null; the cast to long? fits Build, which turns a null
            // sequence into an empty one.
            result.AddRange(Build(model.ItemReceiptIds?.Select(x => (long?)x), StorageSourceType.ItemReceipt));

            return result.ToArray();
        }

        public static LinkedAttachmentSourceModel[] ForBill(BillModel model)
        {
            if (model?.OrderItems == null)
                return null;

            // Lines with null PurchaseOrders are skipped. Example: lines holding orders {5, 7} and
            // {7} give PurchaseOrder sources 5 and 7.
            var allPurchaseOrders = model.OrderItems.Where(x => x.PurchaseOrders != null).
              SelectMany(x => x.PurchaseOrders).Select(x => x.Id);

            var result = new List<LinkedAttachmentSourceModel>();
            result.AddRange(Build(allPurchaseOrders, StorageSourceType.PurchaseOrder));
            result.AddRange(Build(model.OrderItems.Select(x => x.ItemReceiptId), StorageSourceType.ItemReceipt));

            return result.ToArray();
        }

        public static LinkedAttachmentSourceModel[] ForShipOrder(OMS.Domain.Models.ShipOrders.ShipOrderModel model)
        {
            if (model == null)
                return null;

            // A ship order shows the attachments of the sale order it was made from.
            return Build(new[] { model.SaleOrderId }, StorageSourceType.SaleOrder).ToArray();
        }

        public static LinkedAttachmentSourceModel[] ForItemReceipt(ItemReceiptModel model)
        {
            if (model?.Items == null)
                return null;

            return Build(model.Items.Select(x => x.PurchaseOrderId), StorageSourceType.PurchaseOrder).ToArray();
        }

        /// <summary>
        /// Distinct works within one call, so the same id under SaleOrder and under ItemReceipt
        /// gives two entries. Example: ids {3, null, 3, 8} give sources 3 and 8. The result is lazy
        /// and is enumerated by the callers' AddRange or ToArray.
        /// </summary>
        private static IEnumerable<LinkedAttachmentSourceModel> Build(IEnumerable<long?> ids, StorageSourceType sourceType)
        {
            return ids?.Where(x => x.HasValue).Distinct().
              Select(x => new LinkedAttachmentSourceModel() { LinkedSourceId = x, SourceType = sourceType }) ?? Array.Empty<LinkedAttachmentSourceModel>();
        }
    }
}
