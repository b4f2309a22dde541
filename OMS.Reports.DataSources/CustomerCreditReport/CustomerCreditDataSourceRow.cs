/*
 * Report source for one customer credit document. It holds header data such as the number,
 * customer, return date, addresses and memo, along with money totals with tax and discount, notes,
 * and the array of credit line items. It extends BaseReportRow and implements IRouteDataSource,
 * adding route stop fields and a fixed object type. Display choices travel with it too: the item
 * name mode, custom column titles and names, and form builder settings that name and toggle the
 * printed columns.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;

namespace OMS.Reports.DataSources.CustomerCreditReport
{
    [HighlightedClass]
    public class CustomerCreditDataSourceRow : BaseReportRow, IRouteDataSource
    {
        /// <summary>
        /// Backing field for CurrencySymbol, which lets the getter substitute a default for blank
        /// values.
        /// </summary>
        private string _currencySymbol;

        [HighlightedMember]
        public string Barcode { get; set; }

        [HighlightedMember]
        public string Number { get; set; }

        [HighlightedMember]
        public string CustomerName { get; set; }

        [HighlightedMember]
        public DateTime? ReturnDate { get; set; }

        [HighlightedMember]
        public string CustomerPO { get; set; }

        [HighlightedMember]
        public string BillingAddress { get; set; }

        [HighlightedMember]
        public string ShippingAddress { get; set; }

        [HighlightedMember]
        public string Memo { get; set; }

        /// <summary>
        /// SubTotal, Total and the tax fields are non-nullable and set independently; nothing here
        /// recomputes Total from the subtotal, tax or discount.
        /// </summary>
        [HighlightedMember]
        public decimal SubTotal { get; set; }

        [HighlightedMember]
        public decimal Total { get; set; }

        [HighlightedMember]
        public string TaxName { get; set; }

        [HighlightedMember]
        public decimal TaxRate { get; set; }

        [HighlightedMember]
        public decimal TaxAmount { get; set; }

        [HighlightedMember]
        public decimal? DiscountRate { get; set; }

        [HighlightedMember]
        public decimal? DiscountTotal { get; set; }

        [HighlightedMember]
        public ItemNameDisplayMode ItemNameDisplayMode { get; set; }

        [HighlightedMember]
        public string Brands { get; set; }

        [HighlightedMember]
        public string Categories { get; set; }

        [HighlightedMember]
        public string TermsAndConditions { get; set; }

        [HighlightedMember]
        public OrderNoteReportRow[] OrderNotes { get; set; }
        
        [HighlightedMember]
        public CustomerCreditDataSourceItemRow[] Items { get; set; }

        [HighlightedMember]
        public bool ShowItemDiscountsUnderOrderDiscountOnPdf { get; set; }

        [HighlightedMember]
        public string CurrencyISO { get; set; }
        
        [HighlightedMember]
        public string CurrencySymbol
        {
            // Any null, empty or whitespace value reads back as "$": setting "  " returns "$",
            // while setting "€" returns "€". CurrencyISO is not consulted.
            get => string.IsNullOrWhiteSpace(_currencySymbol) ? "$" : _currencySymbol;
            set => _currencySymbol = value;
        }

        [HighlightedMember]
        public bool IsDraft { get; set; }

        [HighlightedMember]
        public string FirstCustomColumnTitle { get; set; }

        [HighlightedMember]
        public string SecondCustomColumnTitle { get; set; }

        [HighlightedMember]
        public IList<NameDto> CustomColumns { get; set; }

        [HighlightedMember]
        public CustomerCreditFormBuilderDataSourceRow FormBuilderFields { get; set; }
        
        [HighlightedMember]
        public decimal? Stop { get; set; }
        
        [HighlightedMember]
        public string StopLabel { get; set; }
        
        [HighlightedMember]
        public int StopSequence { get; set; }
        
        /// <summary>
        /// This property has no setter and always returns CustomerCredit, so every instance reports
        /// the same business object type.
        /// </summary>
        public BusinessObjectType ObjectType
        {
            get { return BusinessObjectType.CustomerCredit; }
        }

        /// <summary>
        /// Returns the credit's Number, which is null when Number was never set.
        /// </summary>
        public override string ToString()
        {
            return this.Number;
        }
    }
}
