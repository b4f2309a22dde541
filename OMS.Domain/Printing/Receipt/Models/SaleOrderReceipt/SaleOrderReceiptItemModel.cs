/*
 * Describes one receipt line: quantity, unit price, extended price, discounts, group settings and
 * unit of measure. Child lines nest in ChildItems, so the lines form a tree.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Printing.Receipt.Models.SaleOrderReceipt
{
    public class SaleOrderReceiptItemModel
    {
        public long? SaleOrderItemId { get; set; }
        public string? Name { get; set; }
        public string? Description { get; set; }
        public decimal Qty { get; set; }
        public decimal? Price { get; set; }
        public decimal ExtPrice { get; set; }
        public decimal? DiscountRate { get; set; }
        public decimal? DiscountAmount { get; set; }
        public bool DiscountAppliedToGroup { get; set; }
        public long? GroupId { get; set; }
        public ShowGroupsItem? ShowGroupsItemSettings { get; set; }
        public string? UnitOfMeasureName { get; set; }
        /// <summary>
        /// This list has no initializer and stays null until it is assigned.
        /// </summary>
        public List<SaleOrderReceiptItemModel> ChildItems { get; set; }
    }
}
