/*
 * Represents one order line shown in a currency, with optional quantity, rate and amount.
 * IsGroupHeader and IsGroupChild mark grouping, and ChildItems nests the same model, so a group
 * header can carry its lines as a tree.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Orders.Currency
{
    public class OrderCurrencyItemModel : IdModel
    {
        public Guid UniqueNumber { get; set; }
        public string ItemName { get; set; }
        public string Description { get; set; }
        public decimal? Qty { get; set; }
        public decimal? Rate { get; set; }
        public decimal? Amount { get; set; }
        public bool IsGroupHeader { get; set; }
        public bool IsGroupChild { get; set; }
        public string UnitOfMeasure { get; set; }
        
        public IEnumerable<OrderCurrencyItemModel> ChildItems { get; set; }
    }
}
