/*
 * Describes one invoice line for saving: item, tax, quantity, rate and amount, costs, discounts,
 * unit of measure, packing figures, notes, tags and custom data. ChildItems holds lines of the
 * same type, so lines can nest to any depth and code walking them must recurse. Most numeric
 * fields are nullable, and nothing here derives Amount from Qty and Rate.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice.Save
{
    public class InvoiceItemContract : ITargetNotes, ITargetOrderDescription, IBrandRelation, ICategoryRelation, IHaveOrderTags, IOrderItemCustomData, IBaseOrderItemCustomData, IUnitOfMeasuredOrderItem
    {
        public long? Id { get; set; }
        public long? ItemId { get; set; }
        public long? CustomerId { get; set; }
        public long? TaxCodeId { get; set; }
        public long? TaxItemId { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? Qty { get; set; }
        public decimal? Rate { get; set; }
        public decimal? Amount { get; set; }
        public decimal? ActualCost { get; set; }
        public bool ActualCostManuallyEntered { get; set; }
        public long? GroupId { get; set; }
        public decimal? OrderedInGroup { get; set; }
        public PriceLevelType PriceLevelType { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountRate { get; set; }
        public decimal? NotTrackableItemCost { get; set; }
        public decimal? NotTrackableTotalCost { get; set; }
        /// <summary>
        /// DiscountAppliedToGroup and DiscountTaxable sit beside the line's own DiscountAmount and
        /// DiscountRate. This class applies none of them.
        /// </summary>
        public bool DiscountAppliedToGroup { get; set; }
        public bool DiscountTaxable { get; set; }
        /// <summary>
        /// Each child is a full InvoiceItemContract with its own ChildItems, so a null or empty
        /// list ends a branch.
        /// </summary>
        public IList<InvoiceItemContract> ChildItems { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
        public IList<OrderDescriptionDto> Descriptions { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public IList<OrderTagDto> Tags { get; set; }
        public NameDescriptionDto DynamicDictionaryArea { get; set; }
        public bool IsExpenseItem { get; set; }
        public bool IncludeInTotal { get; set; }
        public bool IncludeInPDF { get; set; }
        public decimal? CasePack { get; set; }
        public decimal? QtyCasePack { get; set; }
        public decimal? CasePerPallet { get; set; }
        public decimal? NumberOfPallets { get; set; }
        public long? CartonCBMRuleId { get; set; }
        /// <summary>
        /// The same IsSubtotal and SubtotalDescription pair as on InvoiceContract, held here for
        /// each line.
        /// </summary>
        public bool IsSubtotal { get; set; }
        public string SubtotalDescription { get; set; }
        public OrderItemCustomDataModel CustomData { get; set; }
    }
}
