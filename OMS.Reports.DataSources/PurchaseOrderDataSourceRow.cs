/*
 * Holds the header values of one purchase order for a report: dates, vendor and warehouse details,
 * totals, deposit, stop position and flags. It also carries arrays of item, checklist and expense
 * rows and order notes, which the report binds as detail data. Apart from the currency symbol
 * fallback, the fixed object type and ToString, every member is a plain auto-property. Whatever
 * fills the row decides all values, and nothing here checks or derives them.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Base;
using OMS.Reports.DataSources.PurchaseOrderReport;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Models.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Reports.DataSources
{
    /// <summary>
    /// The DevExpress HighlightedClass and HighlightedMember attributes mark the type and its
    /// members so they stand out when chosen in the DevExpress object data source wizard.
    /// </summary>
    [HighlightedClass]
    public class PurchaseOrderDataSourceRow : BaseReportRow, IRouteDataSource
    {
        /// <summary>
        /// Backing field for CurrencySymbol; it may hold null or blank text, which the getter
        /// hides.
        /// </summary>
        private string _currencySymbol;

        /// <summary>
        /// The date properties are nullable, so an unset date stays null instead of taking a
        /// default DateTime value.
        /// </summary>
        [HighlightedMember] public DateTime? PODate { get; set; }
        [HighlightedMember] public DateTime? ExpectedDate { get; set; }
        [HighlightedMember] public DateTime? ExpectedDateFrom { get; set; }
        [HighlightedMember] public DateTime? ExpectedDateTo { get; set; }
        [HighlightedMember] public DateTime? CancelDate { get; set; }
        public string CancelDateName { get; set; }
        [HighlightedMember] public string ExpectedDateMessage { get; set; }
        [HighlightedMember] public TimeFrameType ExpectedTimeFrameType { get; set; }
        [HighlightedMember] public string PONumber { get; set; }
        [HighlightedMember] public string VendorPO { get; set; }
        [HighlightedMember] public string TruckType { get; set; }
        [HighlightedMember] public string PaymentTerms { get; set; }
        [HighlightedMember] public string VendorName { get; set; }
        [HighlightedMember] public string VendorAddress { get; set; }
        [HighlightedMember] public bool HideVendorAddress { get; set; }
        [HighlightedMember] public string VendorEmail { get; set; }
        [HighlightedMember] public string WharehouseName { get; set; }
        [HighlightedMember] public string WharehouseAddress { get; set; }
        /// <summary>
        /// Money totals are nullable decimals, so a missing total stays distinct from zero; this
        /// class computes none of them from Items or Expenses.
        /// </summary>
        [HighlightedMember] public decimal? SubTotal { get; set; }
        [HighlightedMember] public decimal? Total { get; set; }
        [HighlightedMember] public decimal? ItemsTotal { get; set; }
        [HighlightedMember] public decimal? ExpensesTotal { get; set; }
        [HighlightedMember] public string Barcode { get; set; }
        [HighlightedMember] public string CreatedBy { get; set; }
        [HighlightedMember] public ItemNameDisplayMode ItemNameDisplayMode { get; set; }
        [HighlightedMember] public string Brands { get; set; }
        [HighlightedMember] public string BrandsTitle { get; set; }
        [HighlightedMember] public string Categories { get; set; }
        /// <summary>
        /// The child collections are arrays that stay null until assigned, because the class never
        /// initializes them.
        /// </summary>
        [HighlightedMember] public OrderNoteReportRow[] OrderNotes { get; set; }
        [HighlightedMember] public bool AddressFromSaleOrder { get; set; }
        [HighlightedMember] public PurchaseOrderDataSourceItemRow[] Items { get; set; }
        [HighlightedMember] public PurchaseOrderDataSourceItemRow[] CheckListItems { get; set; }
        [HighlightedMember] public PurchaseOrderDataSourceExpenseRow[] Expenses { get; set; }
        [HighlightedMember] public string TermsAndConditions { get; set; }
        [HighlightedMember] public string CurrencyISO { get; set; }
        [HighlightedMember] public bool UseCases { get; set; }
        [HighlightedMember] public bool RecalculateRate { get; set; }
        [HighlightedMember] public bool ShowTotals { get; set; }
        [HighlightedMember] public bool ShowItemAmount { get; set; }

        [HighlightedMember]
        public string CurrencySymbol
        {
            get
            {
                // Falls back to the dollar sign when the stored value is null, empty or
                // whitespace: setting "€" returns "€", while setting "  " or never setting it
                // returns "$".
                return !string.IsNullOrWhiteSpace(_currencySymbol) ? _currencySymbol : "$";
            }
            set
            {
                // Stores the value as given, without trimming, so a symbol with surrounding spaces
                // is returned with those spaces.
                _currencySymbol = value;
            }
        }
        [HighlightedMember] public PurchaseOrderFormBuilderDataSourceRow FormBuilderFields { get; set; }
        [HighlightedMember] public string FirstCustomColumnTitle { get; set; }
        [HighlightedMember] public string SecondCustomColumnTitle { get; set; }
        [HighlightedMember] public IList<NameDto> CustomColumns { get; set; }
        [HighlightedMember] public string CustomDictionaries { get; set; }
        [HighlightedMember] public string CustomFields { get; set; }

        [HighlightedMember] public decimal? DepositPercent { get; set; }

        [HighlightedMember] public decimal? DepositDueAmount { get; set; }
        [HighlightedMember] public bool IsFullyPaidDeposit { get; set; }

        [HighlightedMember] public decimal? TotalCBM { get; set; }

        [HighlightedMember] public decimal? Stop { get; set; }
        [HighlightedMember] public string StopLabel { get; set; }
        [HighlightedMember] public int StopSequence { get; set; }

        /// <summary>
        /// Fixed at PurchaseOrder and read-only, so every instance reports the same object type
        /// whatever its data.
        /// </summary>
        public BusinessObjectType ObjectType => BusinessObjectType.PurchaseOrder;

        /// <summary>
        /// Returns PONumber, which is null when the number was never set.
        /// </summary>
        public override string ToString()
        {
            return PONumber;
        }
    }
}
