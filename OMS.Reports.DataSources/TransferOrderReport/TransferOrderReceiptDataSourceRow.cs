/*
 * Header of a transfer order receipt, extending BaseReportRow with the order number and date,
 * barcode, staff and register names, company and customer details, and billing and warehouse
 * addresses. It also holds the receipt item rows named in the class attribute, totals, merchant
 * transaction info and an image stream. Each value is a plain auto-property filled by the caller,
 * and nothing here is computed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Shared.Common.Extensions;

namespace OMS.Reports.DataSources.TransferOrderReport
{
    [HighlightedClass(nameof(Items))]
    public class TransferOrderReceiptDataSourceRow : BaseReportRow
    {
        [HighlightedMember]
        public string Barcode { get; set; }

        [HighlightedMember]
        public string ToNumber { get; set; }

        [HighlightedMember]
        public string SaleRepresentative { get; set; }

        [HighlightedMember]
        public string UserName { get; set; }

        [HighlightedMember]
        public string Register { get; set; }

        [HighlightedMember]
        public DateTime? ToDate { get; set; }

        [HighlightedMember]
        public string CompanyAddress { get; set; }

        [HighlightedMember]
        public string CustomerName { get; set; }

        [HighlightedMember]
        public string CustomerPhone { get; set; }
        
        [HighlightedMember]
        public string CustomerFullAddress { get; set; }

        [HighlightedMember]
        public string BillFrom { get; set; }
        
        [HighlightedMember]
        public string BillTo { get; set; }

        /// <summary>
        /// Items is an array of TransferOrderReceiptDataSourceItemRow, and each of those rows may
        /// hold child rows of its own.
        /// </summary>
        [HighlightedMember]
        public TransferOrderReceiptDataSourceItemRow[] Items { get; set; }

        [HighlightedMember]
        public decimal? TotalQty { get; set; }

        [HighlightedMember]
        public string OrderNote { get; set; }

        [HighlightedMember]
        public IList<MerchantTransactionReportModel> MerchantTransactionInfo { get; set; }

        [HighlightedMember]
        public string WarehouseFromAddress { get; set; }

        [HighlightedMember]
        public string WarehouseFromName { get; set; }

        [HighlightedMember]
        public string WarehouseToAddress { get; set; }
        
        [HighlightedMember]
        public string WarehouseToName { get; set; }
        
        [HighlightedMember]
        public bool IsDeliveryOrder { get; set; }

        [HighlightedMember]
        public decimal? ReportExpenseAmount { get; set; }

        /// <summary>
        /// ImageStream is typed as MemoryStream rather than Stream; the property only holds the
        /// reference and neither opens nor disposes it.
        /// </summary>
        [HighlightedMember]
        public MemoryStream ImageStream { get; set; }
        /// <summary>
        /// QtyName is the only property here without the HighlightedMember attribute.
        /// </summary>
        public string QtyName { get; set; }
    }
}
