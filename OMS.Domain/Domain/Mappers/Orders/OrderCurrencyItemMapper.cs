/*
 * Turns the line items of sale orders, invoices, customer credits, purchase orders, bills and
 * vendor credits into one shared `OrderCurrencyItemModel` shape. The list overloads return one
 * top-level entry per root item and nest children under group headers. The single-item overloads
 * build one entry each. Sale order lists drop canceled items. Invoice, customer credit and
 * purchase order lists take children from an item's `ChildItems` or, failing that, from list
 * entries whose `GroupId` equals the item's `Id`. The class holds no state, so calls need no set
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Orders.Currency;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.VendorCredit;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Domain.Mappers.Orders
{
    public class OrderCurrencyItemMapper
    {
        #region Map

        #region Sale order item

        /// <summary>
        /// Each non-canceled entry is mapped with its own `ChildItems`; unlike the other list
        /// overloads, children are not found by matching `GroupId` inside the list.
        /// </summary>
        public IList<OrderCurrencyItemModel> Map(IList<SaleOrderItemModel> models)
        {
            List<OrderCurrencyItemModel> items = new List<OrderCurrencyItemModel>();
            foreach (SaleOrderItemModel model in models)
            {
                // item cancelled
                if (model.Status == SaleOrderItemStatus.Canceled)
                    continue;

                items.Add(Map(model, model.ChildItems));
            }
            return items;
        }

        /// <summary>
        /// `isChild` defaults to false. Amount is net of discount, with a null discount counted as
        /// zero: 100 with no discount stays 100, and with 15 off it becomes 85. An item that has
        /// children but is not of type `Group` is mapped as a plain line with no nested entries.
        /// </summary>
        private OrderCurrencyItemModel Map(SaleOrderItemModel model, IList<SaleOrderItemModel> childItems, bool isChild = default)
        {
            var item = new OrderCurrencyItemModel
            {
                UniqueNumber = model.InternalUniqueId,
                Id = model.Id,
                ItemName = model.Item?.Name,
                Description = model.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text,
                Qty = model.Qty,
                Rate = model.Rate,
                Amount = model.Amount - (model.DiscountAmount ?? default),
                IsGroupChild = isChild,
                UnitOfMeasure = model.UnitOfMeasure?.Abbreviation
            };

            if (childItems != null && childItems.Count > 0)
            {
                if (model.Item?.Type == ItemType.Group)
                {
                    item.IsGroupHeader = true;
                    item.Rate = model.GetGroupRate();
                    item.Amount = model.GetGroupAmount();
                    // Reads `model.ChildItems`, not the `childItems` parameter, and leaves out
                    // canceled children. Each child is mapped with null children, so nesting stops
                    // after one level. The `Select` is deferred and runs only when `ChildItems` is
                    // enumerated.
                    item.ChildItems = model.ChildItems?.Where(x => x.Status != SaleOrderItemStatus.Canceled).Select(x => Map(x, null, true));
                }
            }
            return item;
        }

        #endregion

        #region Invoice

        public IList<OrderCurrencyItemModel> Map(IList<InvoiceItemModel> models)
        {
            List<OrderCurrencyItemModel> items = new List<OrderCurrencyItemModel>();
            foreach (var item in models)
            {
                // A null `GroupId` marks a root line; lines that have a `GroupId` are reached only
                // as children of their parent.
                if (item.GroupId == null) // Skip if this is a child item already processed
                {
                    // If item 7 has no `ChildItems`, the entries with `GroupId` 7 become its
                    // children. If none match, the list is empty and the item is mapped as a plain
                    // line.
                    var children = item.ChildItems is { Count: > 0 }
                        ? item.ChildItems.ToList()
                        : models.Where(x => x.GroupId == item.Id).ToList();

                    items.Add(Map(item, children));
                }
            }

            return items;
        }

        private OrderCurrencyItemModel Map(InvoiceItemModel model, IList<InvoiceItemModel> childItems, bool isChild = default)
        {
            var item = new OrderCurrencyItemModel
            {
                UniqueNumber = model.InternalUniqueId,
                Id = model.Id,
                ItemName = model.Item?.Name,
                Description = model.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text,
                Qty = model.Qty,
                Rate = model.Rate,
                Amount = model.Amount - (model.DiscountAmount ?? default),
                IsGroupChild = isChild,
                UnitOfMeasure = model.UnitOfMeasure?.Abbreviation
            };

            if (childItems != null && childItems.Count > 0)
            {
                if (model.Item?.Type == ItemType.Group)
                {
                    item.IsGroupHeader = true;
                    // Rate and amount come from the children passed in, which may be the list
                    // built from `GroupId` matches rather than the model's own `ChildItems`.
                    item.Rate = model.GetGroupRate(childItems);
                    item.Amount = model.GetGroupAmount(childItems);
                    // Children are mapped one level deep with null children and are not filtered
                    // by status.
                    item.ChildItems = childItems.Select(x => Map(x, null, true));
                }
            }

            return item;
        }

        #endregion

        #region Customer credit

        public IList<OrderCurrencyItemModel> Map(IList<CustomerCreditItemModel> models)
        {
            List<OrderCurrencyItemModel> items = new List<OrderCurrencyItemModel>();
            foreach (var item in models)
            {
                if (item.GroupId == null) // Skip if this is a child item already processed
                {
                    var children = item.ChildItems is { Count: > 0 }
                        ? item.ChildItems.ToList()
                        : models.Where(x => x.GroupId == item.Id).ToList();

                    items.Add(Map(item, children));
                }
            }

            return items;
        }

        /// <summary>
        /// Rate comes from `ItemCost`. Amount subtracts both discount and restocking fee, each null
        /// counted as zero: 200 − 20 − 10 = 170.
        /// </summary>
        private OrderCurrencyItemModel Map(CustomerCreditItemModel model, IList<CustomerCreditItemModel> childItems, bool isChild = default)
        {
            var item = new OrderCurrencyItemModel
            {
                UniqueNumber = model.InternalUniqueId,
                Id = model.Id,
                ItemName = model.Item?.Name,
                Description = model.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text,
                Qty = model.Qty,
                Rate = model.ItemCost,
                Amount = model.Amount - (model.DiscountAmount ?? default) - (model.RestockingFeeValue ?? default),
                IsGroupChild = isChild,
                UnitOfMeasure = model.UnitOfMeasure?.Abbreviation
            };

            if (childItems != null && childItems.Count > 0)
            {
                if (model.Item?.Type == ItemType.Group)
                {
                    item.IsGroupHeader = true;
                    item.Rate = model.GetGroupRate(childItems);
                    item.Amount = model.GetGroupAmount(childItems);
                    // As with invoices, group totals and children come from the passed list, and
                    // children are mapped with null children of their own.
                    item.ChildItems = childItems.Select(x => Map(x, null, true));
                }
            }

            return item;
        }

        #endregion

        #region Purchase order item

        /// <summary>
        /// Same root-and-`GroupId` walk as invoices and customer credits, but it calls the public
        /// purchase order overload below.
        /// </summary>
        public IList<OrderCurrencyItemModel> Map(IList<PurchaseOrderItemShortModel> models)
        {
            List<OrderCurrencyItemModel> items = new List<OrderCurrencyItemModel>();
            foreach (var item in models)
            {
                if (item.GroupId == null) // Skip if this is a child item already processed
                {
                    var children = item.ChildItems is { Count: > 0 }
                        ? item.ChildItems.ToList()
                        : models.Where(x => x.GroupId == item.Id).ToList();

                    items.Add(Map(item, children));
                }
            }

            return items;
        }

        /// <summary>
        /// Public, unlike the other two-argument overloads. `Id` is not set and keeps its default.
        /// Amount is taken as is, with no discount subtracted.
        /// </summary>
        public OrderCurrencyItemModel Map(PurchaseOrderItemShortModel model, IList<PurchaseOrderItemShortModel> childItems, bool isChild = default)
        {
            var item = new OrderCurrencyItemModel
            {
                UniqueNumber = model.InternalUniqueId,
                ItemName = model.Item?.Name,
                Description = model.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text,
                Qty = model.Qty,
                Rate = model.ItemCost,
                Amount = model.Amount,
                IsGroupChild = isChild,
                UnitOfMeasure = model.UnitOfMeasure?.Abbreviation
            };

            if (childItems != null && childItems.Count > 0)
            {
                if (model.Item?.Type == ItemType.Group)
                {
                    item.IsGroupHeader = true;
                    item.Rate = model.GetGroupRate(childItems);
                    item.Amount = model.GetGroupAmount(childItems);
                    item.ChildItems = childItems.Select(x => Map(x, null, true));
                }
            }

            return item;
        }

        #endregion

        #region Bill

        /// <summary>
        /// Marked as a group header whenever `ChildItems` has entries, whatever the item type. The
        /// recursion through `Map(x, true)` follows `ChildItems` at every nesting level. Rate comes
        /// from `ActualCost`, and the amount is used without adjustment.
        /// </summary>
        public OrderCurrencyItemModel Map(BillItemModel model, bool isChild = false)
        {
            var item = new OrderCurrencyItemModel
            {
                UniqueNumber = model.InternalUniqueId,
                Id = model.Id,
                ItemName = model.Item?.Name,
                Description = model.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text,
                Qty = model.Qty,
                Rate = model.ActualCost,
                Amount = model.Amount,
                IsGroupHeader = model.ChildItems is { Count: > 0 },
                IsGroupChild = isChild,
                ChildItems = model.ChildItems?.Select(x => Map(x, true)),
                UnitOfMeasure = model.UnitOfMeasure?.Abbreviation
            };
            return item;
        }

        /// <summary>
        /// Expense lines carry only the account name, memo and amount. `Qty`, `Rate`, `Id` and
        /// `UniqueNumber` keep their defaults.
        /// </summary>
        public OrderCurrencyItemModel Map(BillExpenseModel model)
        {
            var item = new OrderCurrencyItemModel()
            {
                ItemName = model.ChartOfAccount?.Name,
                Description = model.Memo,
                Amount = model.Amount
            };
            return item;
        }

        #endregion

        #region Vendor credit

        /// <summary>
        /// Follows the bill item mapping, except the name comes from `DisplayName` and the rate
        /// from `ItemCost`.
        /// </summary>
        public OrderCurrencyItemModel Map(VendorCreditItemModel model, bool isChild = false)
        {
            var item = new OrderCurrencyItemModel
            {
                UniqueNumber = model.InternalUniqueId,
                Id = model.Id,
                ItemName = model.DisplayName,
                Description = model.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text,
                Qty = model.Qty,
                Rate = model.ItemCost,
                Amount = model.Amount,
                IsGroupHeader = model.ChildItems is { Count: > 0 },
                IsGroupChild = isChild,
                ChildItems = model.ChildItems?.Select(x => Map(x, true)),
                UnitOfMeasure = model.UnitOfMeasure?.Abbreviation
            };
            return item;
        }

        /// <summary>
        /// Mirrors the bill expense mapping: the account name becomes the item name and the memo
        /// becomes the description.
        /// </summary>
        public OrderCurrencyItemModel Map(VendorCreditExpenseModel model)
        {
            var item = new OrderCurrencyItemModel()
            {
                ItemName = model.ChartOfAccount?.Name,
                Description = model.Memo,
                Amount = model.Amount
            };
            return item;
        }

        #endregion

        #endregion
    }
}
