/*
 * Turns each kind of order document into a flat list of line entries, each carrying the line id,
 * the item name and, for grouped lines, the name of the group line they belong to. Each Load
 * method fetches one document by id through its service in ForEdit form, drops discount lines, and
 * resolves GroupId by looking for a line with that Id in the same document. The methods are
 * independent and share no state beyond the injected services. They differ in where names come
 * from and in how lines with no item are treated, as noted on each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.Bill;
using OMS.Shared.Common.Enums.Item;
using OMS.Models.Shared.Enums;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Domain.Base;

namespace OMS.Core.Managers
{
    public class UserTaskLineItemManager
    {
        private readonly SaleOrderService _saleOrderService;
        private readonly PurchaseOrderService _purchaseOrderService;
        private readonly ShipOrderService _shipOrderService;
        private readonly InvoiceService _invoiceService;
        private readonly BillService _billService;
        private readonly ItemReceiptService _itemReceiptService;

        public UserTaskLineItemManager(SaleOrderService saleOrderService,
                                       PurchaseOrderService purchaseOrderService,
                                       ShipOrderService shipOrderService,
                                       InvoiceService invoiceService,
                                       BillService billService,
                                       ItemReceiptService itemReceiptService)
        {
            _saleOrderService = saleOrderService;
            _purchaseOrderService = purchaseOrderService;
            _shipOrderService = shipOrderService;
            _invoiceService = invoiceService;
            _billService = billService;
            _itemReceiptService = itemReceiptService;
        }

        public async Task<List<GroupSubItemNameModel>> LoadSaleOrderItems(long id)
        {
            var fetchedOrder = await _saleOrderService.Get(id, OrderLoadType.ForEdit);

            // Because of the null-conditional, a line with no Item compares unequal to
            // DiscountItem and is kept, with a null Name.
            var items = fetchedOrder.OrderItems.Where(x => x.Item?.Type != ItemType.DiscountItem);
            var model = new List<GroupSubItemNameModel>();

            foreach (var item in items)
            {
                var lineItem = new GroupSubItemNameModel() { Id = item.Id, Name = item?.Item?.Name };

                if (item.GroupId != null)
                {
                    // The group line is searched in the unfiltered OrderItems, so a discount line
                    // can still supply a group name; an unmatched GroupId leaves GroupName null.
                    var groupItem = fetchedOrder.OrderItems.FirstOrDefault(x => x.Id == item.GroupId);

                    lineItem.GroupName = groupItem?.Item?.Name;
                }

                model.Add(lineItem);
            }

            return model;
        }

        public async Task<List<GroupSubItemNameModel>> LoadItemReceiptItems(long id)
        {
            var itemReceipt = await _itemReceiptService.Get(id, OrderLoadType.ForEdit);
            // Lines with child lines are treated as parents; a null ChildItems gives a null count,
            // which is not greater than 0, so such lines count as plain items.
            var mainItems = itemReceipt.Items.Where(x => x.ChildItems?.Count > 0).ToList();
            var items = itemReceipt.Items.Except(mainItems).ToList();

            // Parents are replaced by their children, which are appended after the plain lines in
            // parent order. Example: lines A (children a1, a2) and B give B, a1, a2, and A itself
            // is not listed.
            items.AddRange(mainItems.SelectMany(x => x.ChildItems));

            var model = new List<GroupSubItemNameModel>();

            foreach (var item in items)
            {
                var lineItem = new GroupSubItemNameModel() { Id = item.Id, Name = item.ItemName };

                if (item.GroupId != null)
                {
                    // Group names are looked up only among parent lines, not among plain or child
                    // lines.
                    var groupItem = mainItems.FirstOrDefault(x => x.Id == item.GroupId);

                    lineItem.GroupName = groupItem?.ItemName;
                }

                model.Add(lineItem);
            }

            return model;
        }

        public async Task<List<GroupSubItemNameModel>> LoadPurchaseOrderItems(long id)
        {
            var fetchedOrder = await _purchaseOrderService.Get(id, OrderLoadType.ForEdit);
            var model = new List<GroupSubItemNameModel>();

            foreach (var orderItem in fetchedOrder.OrderItems)
            {
                // Item is dereferenced without a null check, so every line is expected to carry an
                // Item.
                if (orderItem.Item.Type == ItemType.DiscountItem)
                {
                    continue;
                }

                var lineItem = new GroupSubItemNameModel() { Id = orderItem.Id, Name = orderItem.Item.Name };

                if (orderItem.GroupId != null)
                {
                    var groupItem = fetchedOrder.OrderItems.FirstOrDefault(x => x.Id == orderItem.GroupId);

                    if(groupItem is not null)
                    {
                        lineItem.GroupName = groupItem.Item?.Name;
                    }
                }

                model.Add(lineItem);
            }

            return model;
        }

        public async Task<List<GroupSubItemNameModel>> LoadShipOrderItems(long id)
        {
            var fetchedOrder = await _shipOrderService.Get(id, OrderLoadType.ForEdit);
            var model = new List<GroupSubItemNameModel>();

            foreach (var item in fetchedOrder.ShipOrderItems)
            {
                // Ship order lines carry their own ItemType and Name rather than a nested Item.
                if (item.ItemType == ItemType.DiscountItem)
                {
                    continue;
                }

                var lineItem = new GroupSubItemNameModel() { Id = item.Id, Name = item.Name };

                if (item.GroupId != null)
                {
                    var groupItem = fetchedOrder.ShipOrderItems.FirstOrDefault(x => x.Id == item.GroupId);

                    lineItem.GroupName = groupItem?.Name;
                }

                model.Add(lineItem);
            }

            return model;
        }

        public async Task<List<GroupSubItemNameModel>> LoadInvoiceItems(long id)
        {
            // The invoice is loaded only for its Id and customer id; the lines come from
            // LoadItems, called with a one-element id list. Id must have a value or .Value throws.
            var fetchedOrder = await _invoiceService.Get(id, OrderLoadType.ForEdit);
            var lineItems = new List<GroupSubItemNameModel>();
            var items = (await _invoiceService.LoadItems(new List<long> { fetchedOrder.Id.Value }, fetchedOrder.Customer?.Id, false)).ToList();

            foreach (var item in items)
            {
                // Unlike the sale order and bill methods, this skips lines whose Item or Type is
                // null.
                if(item.Item?.Type is not null and not ItemType.DiscountItem)
                {
                    var lineItem = new GroupSubItemNameModel() { Id = item.Id, Name = item.Item?.Name };

                    if (item.GroupId.HasValue)
                    {
                        // The group lookup runs over the full list returned by LoadItems, discount
                        // lines included.
                        var groupItem = items.FirstOrDefault(x => x.Id == item.GroupId);

                        lineItem.GroupName = groupItem?.Item?.Name;
                    }

                    lineItems.Add(lineItem);
                }
            }

            return lineItems;
        }

        public async Task<List<GroupSubItemNameModel>> LoadBillItems(long id)
        {
            var order = await _billService.Get(id, OrderLoadType.ForEdit);
            var billItems = order.OrderItems;
            var model = new List<GroupSubItemNameModel>();

            foreach (var billItem in billItems)
            {
                // As in LoadSaleOrderItems, a line without an Item passes this check and is listed
                // with a null Name.
                if(billItem.Item?.Type != ItemType.DiscountItem)
                {
                    var lineItem = new GroupSubItemNameModel() { Id = billItem.Id, Name = billItem.Item?.Name };

                    if(billItem.GroupId != null)
                    {
                        var groupItem = billItems.FirstOrDefault(x=>x.Id == billItem.GroupId);

                        lineItem.GroupName = groupItem?.Item?.Name;
                    }

                    model.Add(lineItem);
                }                
            }

            return model;
        }
    }
}
