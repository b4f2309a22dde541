/*
 * Sums up a customer's past sales of one item, with its sold quantity and department, brand and
 * category labels. Details of the individual orders arrive as parallel comma-separated strings.
 * ParseOrders splits these strings and builds Orders from them, so Orders stays unset until
 * ParseOrders is called after the strings are filled. The entries at the same position in each
 * string describe the same order.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.Customer
{
    public class CustomerLastSoldDto : BaseDto
    {
        public string Area { get; set; }
        
        public long CustomerId { get; set; }
        
        public SellingItemModel Item { get; set; }
        
        public decimal SoldQty { get; set; }
        
        public string Description { get; set; }
        
        public string StringIds { get; set; }
        
        public string StringNames { get; set; }
        
        public string StringTypes { get; set; }
        
        public string StringDates { get; set; }
        
        public string StringRates { get; set; }
        
        public string StringPriceLevels { get; set; }
        
        public string StringQty { get; set; }
        
        public IList<CustomerLastSoldOrderModel> Orders { get; set; }

        public long? DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        public long? BrandId { get; set; }
        public string BrandName { get; set; }
        public long? CategoryId { get; set; }

        public string CategoryName { get; set; }


        public override string ToString()
        {
            // Returns null rather than throwing when Item is not set.
            return Item?.Name;
        }

        public void ParseOrders(int showLastSalesCountPerItem)
        {
            // A null string becomes an empty array, and RemoveEmptyEntries drops blank segments;
            // for example, "1,,2" yields two ids, not three.
            var orderIds = StringIds?.Split(",", StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            var orderNames = StringNames?.Split(",", StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            var orderTypes = StringTypes?.Split(",", StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            var orderDates = StringDates?.Split(",", StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            var orderRates = StringRates?.Split(",", StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            var orderQty = StringQty?.Split(",", StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();

            // Position i in every array must describe the same order. If any count differs, for
            // example 3 ids but 2 dates, the method returns and leaves Orders as it was.
            if (orderIds.Length != orderNames.Length
                || orderIds.Length != orderTypes.Length
                || orderIds.Length != orderDates.Length
                || orderIds.Length != orderRates.Length
                || orderIds.Length != orderQty.Length)
            {
                return;
            }
            // Caps the count only for a positive limit. With 5 ids and a limit of 3, the first 3
            // are used. With a limit of 0 or less, all 5 are used.
            var modelsCount = showLastSalesCountPerItem > 0 && orderIds.Length > showLastSalesCountPerItem ? showLastSalesCountPerItem : orderIds.Length;

            // Each successful call replaces Orders with a new list instead of adding to the old
            // one.
            Orders = new List<CustomerLastSoldOrderModel>();
            for (int i = 0; i < modelsCount; i++)
            {
                var model = new CustomerLastSoldOrderModel();
                // A value that fails to parse leaves that field at its default, such as 0 or
                // DateTime.MinValue, and the order is still added.
                if (Int64.TryParse(orderIds[i], out var Id))
                {
                    model.Id = Id;
                }
                model.Name = orderNames[i];
                if (Int32.TryParse(orderTypes[i], out var typeInt))
                {
                    // The int is cast without a check, so a number with no named
                    // BusinessObjectType member is still stored.
                    model.BusinessObjectType = (BusinessObjectType)typeInt;
                }
                // DateTime.TryParse and decimal.TryParse here use the current culture's formats.
                if (DateTime.TryParse(orderDates[i], out var date))
                {
                    model.Date = date;
                }
                if (decimal.TryParse(orderQty[i], out var qty))
                {
                    model.Qty = qty;
                }
                if (decimal.TryParse(orderRates[i], out var rate))
                {
                    model.Rate = rate;
                }
                Orders.Add(model);
            }
        }

    }
}
