/*
 * Carries one bill for a DevExpress report. The bill holds its header values, totals and deposit
 * figures. It also holds an array of line rows and an array of order-note rows, which the report
 * can bind as detail data. Every public property is marked with a DevExpress highlight attribute
 * for the report designer. The only behaviour is the currency symbol getter, which falls back to a
 * dollar sign. Everything else is plain state filled in by whatever builds the report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Settings;

namespace OMS.Reports.DataSources.BillReport
{

    /// <summary>
    /// One printed line of a bill. It implements the item-image and area-header interfaces, so code
    /// written against those interfaces can use these rows as well.
    /// </summary>
    [HighlightedClass]
    public class BillDataSourceItemRow : IItemImage, IAreaHeader
    {
        [HighlightedMember]
        public string ItemName { get; set; }

        /// <summary>
        /// Held as a stream, not as bytes. The row only stores the reference: it neither creates
        /// nor disposes the stream.
        /// </summary>
        [HighlightedMember]
        public Stream ImageStream { get; set; }

        [HighlightedMember]
        public long? ItemImageFileId { get; set; }

        [HighlightedMember]
        public string ItemDescription { get; set; }

        [HighlightedMember]
        public decimal? Qty { get; set; }

        [HighlightedMember]
        public decimal? QtyCarton { get; set; }

        [HighlightedMember]
        public decimal? NumberOfCartons { get; set; }

        [HighlightedMember]
        public string UnitOfMeasureName { get; set; }

        [HighlightedMember]
        public decimal? ItemCost { get; set; }

        [HighlightedMember]
        public decimal? Amount { get; set; }

        [HighlightedMember]
        public string OrderNote { get; set; }

        /// <summary>
        /// A nullable int, not an enum, so an unset value stays null and is kept apart from any
        /// real mode number.
        /// </summary>
        [HighlightedMember]
        public int? ShowGroupsItemMode { get; set; }

        /// <summary>
        /// Group header, group child and plain header are three separate flags. Nothing here stops
        /// more than one from being true at once.
        /// </summary>
        [HighlightedMember]
        public bool IsGroupHeader { get; set; }

        [HighlightedMember]
        public bool IsGroupChild { get; set; }
        
        [HighlightedMember]
        public bool IsHeader { get; set; }

        [HighlightedMember]
        public int? RowNumber { get; set; }

        [HighlightedMember]
        public int? RowRangeNumber { get; set; }

        /// <summary>
        /// One string per custom column cell. The list may be null when it is never assigned.
        /// </summary>
        [HighlightedMember]
        public IList<string> CustomColumnValues { get; set; }
        
        [HighlightedMember]
        public long? AreaId { get; set; }
        
        [HighlightedMember]
        public string AreaName { get; set; }
    }

    /// <summary>
    /// Top-level bill record. It inherits the shared report-row base and adds bill, vendor,
    /// warehouse, currency and deposit data.
    /// </summary>
    [HighlightedClass]
    public class BillDataSourceRow : BaseReportRow
    {
        [HighlightedMember]
        public string BillNumber { get; set; }

        [HighlightedMember]
        public DateTime? BillDate { get; set; }

        [HighlightedMember]
        public DateTime? DueDate { get; set; }

        [HighlightedMember]
        public string ReferenceNumber { get; set; }

        [HighlightedMember]
        public string VendorName { get; set; }

        [HighlightedMember]
        public string VendorAddress { get; set; }

        [HighlightedMember]
        public bool HideVendorAddress { get; set; }

        [HighlightedMember]
        public string WharehouseName { get; set; }

        [HighlightedMember]
        public string WharehouseAddress { get; set; }

        [HighlightedMember]
        public decimal? Total { get; set; }

        [HighlightedMember]
        public string Barcode { get; set; }

        /// <summary>
        /// Controls how item names print for this bill. It is a non-nullable enum, so it takes the
        /// enum's default when it is not set.
        /// </summary>
        [HighlightedMember]
        public ItemNameDisplayMode ItemNameDisplayMode { get; set; }

        /// <summary>
        /// Line rows held as a plain array. Order and count are whatever the caller supplies.
        /// </summary>
        [HighlightedMember]
        public BillDataSourceItemRow[] Items { get; set; }

        [HighlightedMember]
        public OrderNoteReportRow[] OrderNotes { get; set; }

        [HighlightedMember]
        public string Brands { get; set; }

        [HighlightedMember]
        public string Categories { get; set; }

        [HighlightedMember]
        public string TermsAndConditions { get; set; }

        [HighlightedMember]
        public bool UseCases { get; set; }

        [HighlightedMember]
        public bool RecalculateRate { get; set; }

        [HighlightedMember]
        public string CurrencyISO { get; set; }

        /// <summary>
        /// Raw stored symbol. It may be null or blank, and the getter below covers both cases.
        /// </summary>
        private string _currencySymbol;
        /// <summary>
        /// Never returns null or blank. Setting "€" reads back "€", while leaving it unset or
        /// setting "" or " " reads back "$". The setter keeps the value exactly as given, without
        /// trimming.
        /// </summary>
        [HighlightedMember]
        public string CurrencySymbol
        {

            get
            {
                // The whitespace check, not just a null check, means a symbol of only spaces also
                // falls back to the default.
                if (!string.IsNullOrWhiteSpace(_currencySymbol))
                {
                    return _currencySymbol;
                }
                return "$";

            }
            set
            {
                _currencySymbol = value;
            }
        }

        [HighlightedMember]
        public ItemPackagingFormBuilderDataSourceRow FormBuilderFields { get; set; }

        [HighlightedMember]
        public IList<NameDto> CustomColumns { get; set; }

        [HighlightedMember]
        public string CustomDictionaries { get; set; }

        [HighlightedMember]
        public string CustomFields{ get; set; }

        /// <summary>
        /// Only a flag. The sale-order and shipping deposit figures below stay nullable and are
        /// stored separately from it, so each can be absent on its own.
        /// </summary>
        [HighlightedMember]
        public bool ShowDepositInfo { get; set; }

        [HighlightedMember]
        public decimal? SaleOrderDepositPercent { get; set; }

        [HighlightedMember]
        public decimal? SaleOrderDepositAmount { get; set; }

        [HighlightedMember]
        public decimal? SaleOrderDepositPayment { get; set; }

        [HighlightedMember]
        public decimal? SaleOrderDepositDue { get; set; }

        [HighlightedMember]
        public decimal? ShippingDepositPercent { get; set; }

        [HighlightedMember]
        public decimal? ShippingDepositAmount { get; set; }

        [HighlightedMember]
        public decimal? ShippingDepositPayment { get; set; }

        [HighlightedMember]
        public decimal? ShippingDepositDue { get; set; }
        
        /// <summary>
        /// Stored as given, not worked out here from the total and the deposit payments.
        /// </summary>
        [HighlightedMember]
        public decimal? TotalDue { get; set; }
    }
}
