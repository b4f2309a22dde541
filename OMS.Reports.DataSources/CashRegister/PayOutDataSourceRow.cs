/*
 * One payout record for a report. It inherits the shared report-row base and adds the date,
 * register, account, vendor, amounts, reason, an image and warehouse contact details. Every public
 * property is marked with a DevExpress highlight attribute.
 */
using System;
using System.IO;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Reports.DataSources;

namespace OMS.Reports.DataSources.CashRegister
{
    [HighlightedClass]
    public class PayOutDataSourceRow : BaseReportRow
    {
        [HighlightedMember]
        public DateTime? Date { get; set; }

        [HighlightedMember]
        public string CashRegister { get; set; }

        [HighlightedMember]
        public string ChartOfAccount { get; set; }

        [HighlightedMember]
        public string Vendor { get; set; }

        [HighlightedMember]
        public decimal? Balance { get; set; }

        [HighlightedMember]
        public decimal? Amount { get; set; }

        [HighlightedMember]
        public string Reason { get; set; }

        /// <summary>
        /// Typed as a MemoryStream, unlike the item image on bill rows, which takes any Stream. The
        /// row only holds the reference.
        /// </summary>
        [HighlightedMember]
        public MemoryStream ImageStream { get; set; }

        [HighlightedMember]
        public string SpecialInstructions { get; set; }

        /// <summary>
        /// Warehouse details are flat strings so the report can print them directly.
        /// </summary>
        [HighlightedMember]
        public string WarehouseAddress { get; set; }

        [HighlightedMember]
        public string WarehouseName { get; set; }

        [HighlightedMember]
        public string WarehousePhone { get; set; }

        [HighlightedMember]
        public string WarehouseWebsite { get; set; }
    }
}
