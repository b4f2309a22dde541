/*
 * Carries a smaller invoice save request. It has the header, tax, discount, payment term, display
 * and sync flags, brands, categories, notes and item lines of InvoiceContract. It lacks that
 * contract's number, expense list, currency, addresses, custom data and journal entries. Its lines
 * reuse InvoiceItemContract, so nested ChildItems apply here too. It meets four interfaces and,
 * like the full contract, stores values as given.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Invoice;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice.Save
{
    public class SaveInvoiceWebContract : ITargetNotes, IContainsWarehouseContract, IBrandRelation, ICategoryRelation
    {
        public long? Id { get; set; }
        public long? WarehouseId { get; set; }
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
        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountRate { get; set; }
        public bool DiscountTaxable { get; set; }
        public long? PaymentTermId { get; set; }
        public string TermsAndConditions { get; set; }
        public string Reason { get; set; }
        public long? SalesRepId { get; set; }
        public bool SkipSync { get; set; }
        public bool ShowOrderTotalOnWebAndPdf { get; set; }
        public bool ShowItemAmountOnWebAndPdf { get; set; }
        public bool HideItemNameOnPdf { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public List<BrandDto> Brands { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
        /// <summary>
        /// May be null when not sent; this contract has no separate expense list.
        /// </summary>
        public IList<InvoiceItemContract> InvoiceItems { get; set; }
    }
}
