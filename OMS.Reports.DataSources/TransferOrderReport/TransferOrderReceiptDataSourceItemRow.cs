/*
 * Line of a transfer order receipt that can nest: ChildItems, named in the class attribute, holds
 * rows of this same type, so rows form a tree of any depth. Each row carries quantity, price,
 * extended price with and without discount, discount rate and amount, group id and settings, unit
 * of measure, status and a note.
 */
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.Reports.DataSources.TransferOrderReport
{
    [HighlightedClass(nameof(ChildItems))]
    public class TransferOrderReceiptDataSourceItemRow
    {
        [HighlightedMember]
        public long? TransferOrderItemId { get; set; }

        [HighlightedMember]
        public string Name { get; set; }
        
        [HighlightedMember]
        public string Description { get; set; }
        
        [HighlightedMember]
        public decimal Qty { get; set; }

        [HighlightedMember]
        public decimal? Price { get; set; }
        
        /// <summary>
        /// ExtPrice and ExtPriceWithDiscount are non-nullable and stored as given; this type
        /// computes neither from Qty, Price or the discount fields.
        /// </summary>
        [HighlightedMember]
        public decimal ExtPrice { get; set; }

        [HighlightedMember]
        public decimal ExtPriceWithDiscount { get; set; }

        [HighlightedMember]
        public decimal? DiscountRate { get; set; }

        [HighlightedMember]
        public decimal? DiscountAmount { get; set; }

        [HighlightedMember]
        public bool DiscountAppliedToGroup { get; set; }

        [HighlightedMember]
        public long? GroupId { get; set; }

        /// <summary>
        /// ShowGroupsItemSettings is a nullable enum, so null is distinct from every defined
        /// setting.
        /// </summary>
        [HighlightedMember]
        public ShowGroupsItem? ShowGroupsItemSettings { get; set; }

        [HighlightedMember] 
        public string UnitOfMeasureName { get; set; }

        [HighlightedMember]
        public List<TransferOrderReceiptDataSourceItemRow> ChildItems { get; set; }

        [HighlightedMember]
        public OrderItemGroupMode OrderItemGroupMode { get; set; }

        [HighlightedMember]
        public TransferOrderItemStatus Status { get; set; }
        
        [HighlightedMember]
        public string ItemNote { get; set; }
    }
}
