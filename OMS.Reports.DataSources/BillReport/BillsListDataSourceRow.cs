/*
 * Feeds a bill list report. A container row carries the list of bill lines together with display
 * settings: which columns to show or hide and whether items, units of measure and payment columns
 * appear. Each item row flattens one bill and, when present, one of its item lines into a single
 * record. Every public property is marked with a DevExpress highlight attribute. Neither class
 * contains logic.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;


namespace OMS.Reports.DataSources.BillReport
{
    [HighlightedClass]
    public class BillsListDataSourceItemRow
    {
        /// <summary>
        /// Nullable, so a row not tied to a stored bill can leave it empty.
        /// </summary>
        [HighlightedMember]
        public long? Id { get; set; }
        
        [HighlightedMember]
        public string VendorName { get; set; }

        [HighlightedMember]
        public string ReferenceNumber { get; set; }

        [HighlightedMember]
        public string Memo { get; set; }

        [HighlightedMember]
        public string BillNumber { get; set; }

        [HighlightedMember]
        public DateTime? BillDate { get; set; }

        [HighlightedMember]
        public DateTime? DueDate { get; set; }

        [HighlightedMember]
        public string PaymentTerm { get; set; }

        [HighlightedMember]
        public DateTime? PaymentTermsDiscountDate { get; set; }

        [HighlightedMember]
        public decimal? AvailableDiscount { get; set; }

        /// <summary>
        /// Unlike the nullable available discount above, this is non-nullable, so an unset used
        /// discount shows as 0 rather than blank.
        /// </summary>
        [HighlightedMember]
        public decimal UsedDiscount { get; set; }

        [HighlightedMember]
        public string ItemManufacturerPartNumber { get; set; }

        [HighlightedMember]
        public string ItemName { get; set; }

        [HighlightedMember]
        public string ItemDescription { get; set; }

        /// <summary>
        /// The purchase-order quantity and the billed quantity are kept side by side so both can
        /// print on one line.
        /// </summary>
        [HighlightedMember]
        public decimal? ItemPurchaseOrderQty { get; set; }

        [HighlightedMember]
        public decimal? ItemQty { get; set; }

        [HighlightedMember]
        public string ItemUnitOfMeasureAbbreviation { get; set; }

        [HighlightedMember]
        public decimal? ItemCost { get; set; }

        [HighlightedMember]
        public decimal? ItemAmount { get; set; }

        [HighlightedMember]
        public decimal? ItemLandedCostPerQty { get; set; }

        [HighlightedMember]
        public decimal? ItemLandedCostAmount { get; set; }

        [HighlightedMember]
        public decimal? Amount { get; set; }

        [HighlightedMember]
        public decimal? Payment { get; set; }

        [HighlightedMember]
        public decimal? OpenBalance { get; set; }

        [HighlightedMember]
        public string Status { get; set; }

        /// <summary>
        /// Several values are joined into one string here, as with the container numbers and
        /// bookings below. The row does no splitting.
        /// </summary>
        [HighlightedMember]
        public string SltNumbers { get; set; }

        [HighlightedMember]
        public string Brand { get; set; }

        [HighlightedMember]
        public string Category { get; set; }
        [HighlightedMember]
        public string PoNumber { get; set; }

        [HighlightedMember]
        public string WarehouseName { get; set; }

        [HighlightedMember]
        public string ContainerNumbers { get; set; }

        [HighlightedMember]
        public string Bookings { get; set; }
    }

    [HighlightedClass]
    public class BillsListDataSourceRow
    {
        /// <summary>
        /// Bill lines for the report. It may be null if never assigned.
        /// </summary>
        [HighlightedMember]
        public IList<BillsListDataSourceItemRow> Items { get; set; }

        /// <summary>
        /// Two separate column lists, one naming columns to show and one naming columns to hide.
        /// This class does not reconcile a name that appears in both.
        /// </summary>
        [HighlightedMember]
        public IList<string> VisibleColumns { get; set; }

        [HighlightedMember]
        public IList<string> ColumnsToHide { get; set; }

        /// <summary>
        /// Each display switch defaults to false when not set, so items, units and payment columns
        /// are off unless turned on.
        /// </summary>
        [HighlightedMember]
        public bool ShowItems { get; set; }

        [HighlightedMember]
        public bool ShowUom { get; set; }

        [HighlightedMember]
        public bool ShowPaymentColumns { get; set; }

        [HighlightedMember]
        public bool IsConsignment { get; set; }
    }
}
