/*
 * Carries a full invoice for saving: header fields, tax and discount figures, payment term,
 * warehouse ids, currency, addresses, notes, custom dictionaries and fields, sales reps, journal
 * entries, landed-cost links, and separate lists of items and expenses. It stores values only.
 * Totals, tax and discounts are taken as given, with no check here that SubTotal, TaxAmount and
 * Total agree. Its properties meet nine interfaces, so code written against any of them can take
 * this contract.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.JournalEntry;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Payment.Save;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice.Save
{
    public class InvoiceContract : ITargetNotes, IContainsWarehouseContract, IBrandRelation, ICategoryRelation, IOrderWithCurrency, IContainsCustomDictionary, IIdModel, IContainsCustomFields, IAltSalesRepRelation
    {
        /// <summary>
        /// Nullable, so a contract can carry no id at all; Number is a separate string and is not
        /// derived from it.
        /// </summary>
        public long? Id { get; set; }
        public string Number { get; set; }
        public long CustomerId { get; set; }
        public long? TaxItemId { get; set; }
        public decimal TaxRate { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal SubTotal { get; set; }
        public string CustomerPO { get; set; }
        public string Email { get; set; }
        public InvoiceType Type { get; set; }
        public DateTime InvoiceDate { get; set; }
        public DateTime? DueDate { get; set; }
        public decimal Total { get; set; }
        /// <summary>
        /// DiscountAmount and DiscountRate may both be set or both be null. Nothing here picks one
        /// over the other, and DiscountTaxable is a separate flag.
        /// </summary>
        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountRate { get; set; }
        public bool DiscountTaxable { get; set; }
        public long? PaymentTermId { get; set; }
        public string TermsAndConditions { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
        public IList<OrderDescriptionDto> Descriptions { get; set; }
        public long? WarehouseId { get; set; }
        public long? AllocationWarehouseId { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        /// <summary>
        /// Items and expenses share the InvoiceItemContract shape but sit in two lists. The
        /// per-item IsExpenseItem flag is a separate value and is not tied to which list an entry
        /// is in. Either list may be null when not sent.
        /// </summary>
        public IList<InvoiceItemContract> InvoiceItems { get; set; }
        public IList<InvoiceItemContract> InvoiceExpenses { get; set; }
        public PaymentForOrderContract Payment { get; set; }
        public bool KeepShipOrder { get; set; }
        public CurrencyDto Currency { get; set; }
        /// <summary>
        /// Nullable and independent of Currency; no default rate is supplied here.
        /// </summary>
        public decimal? ExchangeRate { get; set; }
        public List<OrderAddressDto> OrderAddresses { get; set; }
        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
        public IList<CustomFieldValueModel> CustomFields { get; set; }
        public string Reason { get; set; }
        public bool DontRevertRelatedShipOrders { get; set; }
        public long? SalesRepId { get; set; }
        public bool SkipSync { get; set; }
        public bool ShowOrderTotalOnWebAndPdf { get; set; }
        public bool ShowItemAmountOnWebAndPdf { get; set; }
        public bool HideItemNameOnPdf { get; set; }
        public bool NotTrackableInventoryOrder { get; set; }
        public IList<JournalEntryItemDto> InvoiceJournalEntryItems { get; set; }
        public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }
        public bool IsSubtotal { get; set; }
        public string SubtotalDescription { get; set; }
        public List<SalesRepresentativeDto> AltSalesReps { get; set; }
    }
}
