/*
 * Keeps the sale order's simple work order in step with the point-of-sale lines, and opens the
 * work order editor and the work order and task list dialogs. CheckWorkOrderItems works on the
 * top-level items and on each job's items. It re-links each item to a line by its stored order
 * item id, drops items that point to no current line, and gives each uncovered line a new
 * top-level item. OpenWorkorder runs that sync, passes the work order and one fresh item per line
 * to the editor through ViewParams, and then syncs the returned work order or clears it on
 * deletion. Both methods read and replace Model.SimpleWorkOrder against OrderItems.
 */
using DevExpress.Mvvm;
using Microsoft.Extensions.DependencyInjection;
using OMS.Core.Base;
using OMS.Domain;
using OMS.Domain.Models;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Measurements;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ShipOrder;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.SimpleWorkOrder;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Dashboard;
using OMS.ViewModels.SaleOrder.Base;
using OMS.Quoting;
using OMS.Shared.Common.Enums.Payment;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using Nest;
using Newtonsoft.Json;
using OMS.Managers;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.DiscountCampaign.Applicable;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Settings.Entities;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.SaleOrder.PointOfSale;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using OMS.Models.Shared.Settings;
using OMS.Quoting;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Domain.Models.OrderDescription;
using OMS.Measurements;
using System.ComponentModel;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.WorkOrder.Simple.Models;
using OMS.Shared.Common.Enums.WorkOrder.Simple;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
	public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel, IQuickSaveOrderViewModel, ICalculateOrderTotal, IDiscountableOrderModel, ISaleOrderViewModel
    {

        public void CheckWorkOrderItems()
        {
            // With no work order there is nothing to sync, and none is created here, so lines get
            // items only once a work order exists.
            if (Model.SimpleWorkOrder == null) return;

            // Collects every item kept anywhere in the work order, plus the ones added below, so a
            // line linked from a job item does not also get a top-level item.
            var items = new List<SimpleWorkOrderItemDto>();
            // remove items that not found
            List<SimpleWorkOrderItemDto> toRemove;
            // A null or empty Items list is skipped and stays null until the null-coalescing
            // assignment further down.
            if (Model.SimpleWorkOrder.Items?.Count > 0)
            {
                foreach (var item in Model.SimpleWorkOrder.Items.Where(x => x.LinkedToOrderItemId.HasValue))
                {
                    // Matches on the line's database Id. When no line matches, the item keeps its
                    // previous unique identifier and survives only if that identifier still
                    // matches a line.
                    var i = OrderItems.FirstOrDefault(x => x.Id == item.LinkedToOrderItemId);

                    if (i != null)
                    {
                        item.LinkedToOrderItemUniqueIdentifier = i.Model.InternalUniqueId;
                    }
                }

                // Built after the relink by id, as for job items below.
                toRemove = Model.SimpleWorkOrder.Items.Where(x => OrderItems.FirstOrDefault(c => c.Model.InternalUniqueId == x.LinkedToOrderItemUniqueIdentifier) == null).ToList();

                if (toRemove?.Count > 0)
                {
                    // Replaces the list rather than removing in place, so the enumerated Items is
                    // not modified.
                    Model.SimpleWorkOrder.Items = Model.SimpleWorkOrder.Items.Except(toRemove).ToList();
                }

                items.AddRange(Model.SimpleWorkOrder.Items);
            }

            foreach (var job in Model.SimpleWorkOrder.Jobs.Where(x => x.Items?.Count > 0))
            {
                foreach (var item in job.Items.Where(x => x.LinkedToOrderItemId.HasValue))
                {
                    var i = OrderItems.FirstOrDefault(x => x.Id == item.LinkedToOrderItemId);

                    if (i != null)
                    {
                        item.LinkedToOrderItemUniqueIdentifier = i.Model.InternalUniqueId;
                    }
                }
                // An item with neither a matching id nor a matching unique identifier is dropped
                // here. For example, an item whose identifier belonged to a deleted line is
                // removed.
                toRemove = job.Items.Where(x => OrderItems.FirstOrDefault(c => c.Model.InternalUniqueId == x.LinkedToOrderItemUniqueIdentifier) == null).ToList();
                // Reassigned even when nothing is removed. A job whose items all go keeps an empty
                // list and stays in Jobs.
                job.Items = job.Items.Except(toRemove).ToList();

                if (job.Items.Count > 0)
                {
                    items.AddRange(job.Items);
                }
            }


            // Items can still be null if the work order never had top-level items, and it must
            // exist before new items are added to it.
            Model.SimpleWorkOrder.Items ??= new List<SimpleWorkOrderItemDto>();

            foreach (var posItem in OrderItems)
            {
                // Example: lines A and B with unique ids ua and ub. A job item linked to ua covers
                // A, so only B gets a new top-level item.
                var linkedItem = items.FirstOrDefault(x => x.LinkedToOrderItemUniqueIdentifier == posItem.Model.InternalUniqueId);

                if (linkedItem == null)
                {
                    var newItem = new SimpleWorkOrderItemDto
                    {
                        ItemId = posItem.ShortModel.Id,
                        Name = posItem.ShortModel.Name,
                        Qty = posItem.Ordered,
                        UnitOfMeasure = posItem.SelectedUnitOfMeasure,
                        Description = posItem.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text,
                        LinkedToOrderItemUniqueIdentifier = posItem.Model.InternalUniqueId
                    };

                    // Also added to the local list, so a later line with the same unique id finds
                    // this item and gets no second one.
                    items.Add(newItem);
                    // New items always go to the top-level list, never into a job.
                    Model.SimpleWorkOrder.Items.Add(newItem);
                }
            }
        }

        /// <summary>
        /// Opens the order's simple work order in its editor, to be saved with the order. The
        /// work order items are brought in step with the lines before and after the editor, and a
        /// work order created here is handed an item for every line; a deleted one leaves the order.
        /// </summary>
        private void OpenWorkorder()
        {
            // Syncs before the editor opens, so it receives items that match the current lines.
            CheckWorkOrderItems();

            ViewParams["Id"] = null;
            // Items is built anew from every line regardless of which lines the work order already
            // covers, alongside the synced work order itself.
            ViewParams["InputParameter"] = new SimpleWorkOrderInitModel
            {
                Type = SimpleWorkOrderType.WorkOrder,
                SimpleWorkOrder = Model.SimpleWorkOrder,
                Items = OrderItems.Select(posItem => new SimpleWorkOrderItemDto
                {
                    ItemId = posItem.ShortModel.Id,
                    Name = posItem.ShortModel.Name,
                    Qty = posItem.Ordered,
                    UnitOfMeasure = posItem.SelectedUnitOfMeasure,
                    Description = posItem.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)?.Text,
                    LinkedToOrderItemUniqueIdentifier = posItem.Model.InternalUniqueId
                }).ToList(),
                SaveWithOrder = true
            };

            var dialogResult = _navigationExplorer.ShowSimpleWorkOrderEdit();
            if (dialogResult.HasOutputResult<SimpleWorkOrderDto>())
            {
                // The returned work order replaces the model's. The second sync drops its items
                // for lines that no longer exist and covers lines it left out.
                Model.SimpleWorkOrder = dialogResult.GetOutputResult<SimpleWorkOrderDto>();
                CheckWorkOrderItems();
            }
            else if (dialogResult.HasOutputResult<SimpleWorkOrderDeleteResult>() && dialogResult.GetOutputResult<SimpleWorkOrderDeleteResult>().Deleted)
            {
                // Only an explicit Deleted result clears the work order. Any other result, such as
                // one with no output, leaves it unchanged.
                Model.SimpleWorkOrder = null;
            }
        }

        /// <summary>
        /// Shows the task list dialog with no input model, under the given title.
        /// </summary>
        async Task ShowWorkOrderTasks() => await NavigationManager.ShowDialogControl<object, object, SimpleWorkOrderTasksControl>(null, "Simple Workorder Tasks", null, null, true, false);
        /// <summary>
        /// Shows the work order list dialog in the same way as the task list.
        /// </summary>
        async Task ShowWorkOrders() => await NavigationManager.ShowDialogControl<object, object, SimpleWorkOrdersControl>(null, "Simple Workorders", null, null, true, false);
    }
}
