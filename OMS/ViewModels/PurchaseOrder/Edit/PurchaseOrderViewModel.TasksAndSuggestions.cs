/*
 * Provides the purchase order editor's commands for printing production labels without prices,
 * opening or creating user tasks linked to the order, and running stock suggestion. Navigation
 * methods first write their input into ViewParams and then call the navigation explorer, so the
 * opened view receives the values set just before it. Task lookups query the user task service by
 * the order's Id and the purchase order entity type. They store the result in the model's
 * OpenUserTasks and choose what to show from the task count. The suggestion path saves a changed
 * draft before opening the dialog. It then turns suggested transfer lines into new order lines,
 * inserts them at the empty line, saves the draft and refreshes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Client.Data;
using OMS.Core.Helpers;
using OMS.Domain.Base;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Docking;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using NLog;
using OMS.Core.Base;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.UserTask;
using OMS.ECommerce.Models;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.User;
using OMS.Reports.DataSources.Label.ProductionAssemblyLabel;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models;
using OMS.View.Core;
using OMS.ViewModels.Core;
using OMS.ViewModels.PurchaseOrder.Models;
using OMS.ViewModels.SuggestPurchaseOrder.Models;
using OMS.ViewModels.UserTask.Models;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Vendor;
using OMS.ViewModels.PurchaseOrder.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UserTaskEntityType = OMS.Models.Shared.Enums.UserTask.UserTaskEntityType;
using OMS.Core;
using OMS.Models.Shared.Item;
using OMS.ViewModels.Core.SuggestStock;
using OMS.ViewModels.SuggestPurchaseOrder.Models;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling;
using OMS.Domain.Models.Schedule.Common;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Vendor;
using OMS.Models.Shared;
using OMS.Models.Shared.Extensions;
using OMS.Remote;
using OMS.Reports.DataSources;
using OMS.Server.ApiResponse.Shared;
using OMS.ViewModels.Item;
using OMS.ViewModels.PurchaseOrder;
using OMS.ViewModels.Vendor;
using OMS.Resources;
using Console = System.Console;
using Path = System.IO.Path;
using UserTaskStatus = OMS.Models.Shared.Enums.UserTask.UserTaskStatus;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.Remote.Services.Customer;
using SimpleInjector;
using System.Windows.Media.Effects;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.Models.Schedule;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Helpers;
using OMS.Reports.Client;
using OMS.Schedule.Helpers;
using OMS.Shared.Common;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.View;
using OMS.ViewModels.Customer;
using OMS.Reports.DataSources.Label;
using OMS.Remote.Services.ECommerce;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Reports;
using OMS.Domain.Models;
using System.Threading;
using OMS.ViewModels.Core.Base.Order;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel,
                PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
                IAddVendorItemsViewModel
    {
        /// <summary>
        /// Prints labels for assembly-item lines that have an item Id and a quantity. Selected
        /// lines win; if none qualify, every qualifying line is used. Example: A (selected, qty 2)
        /// and B (unselected, qty 3) prints only A; with nothing selected, both A and B print.
        /// </summary>
        private async Task PrintProductionLabelWithoutPrice()
        {
            var items = OrderItems.Where(x => x.Selected && x.Model.Item != null &&
                                              ((x.Model.Item.Id.HasValue && x.Model.Item.Type == ItemType.AssemblyItem) && x.Qty.HasValue)).ToList();

            if (items.Count == 0)
            {
                items = OrderItems.Where(x => x.Model.Item != null &&
                                              ((x.Model.Item.Id.HasValue && x.Model.Item.Type == ItemType.AssemblyItem) && x.Qty.HasValue)).ToList();
            }

            // Despite the name this is a list of pairs, so two lines with the same item Id stay as
            // two separate entries rather than merging.
            var itemIdsByQtyDictionary = items.Select(x => new KeyValuePair<long, decimal>(x.Model.Item.Id.Value, x.Qty.Value)).ToList();

            await _productionDoorStickerLabelService.PrintLabelWithoutPrice(itemIdsByQtyDictionary, GetMarkerLabelAprContext(items));
        }

        /// <summary>
        /// Opens the only matching task directly in the editor; for zero or several matches it
        /// opens task management filtered to this order and status. It returns true on both paths.
        /// An unsaved order queries with Id 0.
        /// </summary>
        private async Task<bool> OpenTask(UserTaskStatus status)
        {
            var tasks = (await _userTaskService.GetByItemId(Model.Id ?? 0, UserTaskEntityType.PurchaseOrders, status)).ToList();

            if (tasks.Count == 1)
            {
                // The Id must be in ViewParams before ShowUserTaskEdit is called, because that is
                // how the editor learns which task to load.
                ViewParams["Id"] = tasks.First().Id;
                _navigationExplorer.ShowUserTaskEdit();
                return true;
            }

            var inputModel = new UserTaskListInputModel
            {
                EntityId = Model.Id,
                Name = Model.Number,
                EntityType = UserTaskEntityType.PurchaseOrders,
                Status = status,
            };
            ViewParams["InputParameter"] = inputModel;

            _navigationExplorer.ShowUserTaskManagement();

            return true;
        }

        /// <summary>
        /// Loads every task for this order that is not Completed; a null service result becomes an
        /// empty list. One task opens in the web view directly, several open the popup, and none
        /// does nothing beyond clearing the list.
        /// </summary>
        private async Task OpenTasksList()
        {
            if (!Model.Id.HasValue)
            {
                return;
            }

            var tasks = (await _userTaskService.GetByItemId(Model.Id ?? 0, UserTaskEntityType.PurchaseOrders))?.Where(t => t.Status != UserTaskStatus.Completed)
                        .ToList() ?? new List<UserTaskListItemModel>();

            ((PurchaseOrderModel)Model).OpenUserTasks = tasks;
            // The list was written into the model directly, so the change notification is raised
            // by hand to refresh bindings on OpenUserTasks.
            RaisePropertyChanged(nameof(OpenUserTasks));

            if (tasks.Count == 1)
            {
                OpenTaskInWeb(tasks[0]);
            }
            else if (tasks.Count > 1)
            {
                IsOpenTasksWebPopupOpen = true;
            }
        }

        /// <summary>
        /// Prepares a new task prelinked to this order by Id and number. A null Id in ViewParams
        /// tells the editor to create rather than load.
        /// </summary>
        private void AddNewUserTask()
        {
            var task = new UserTaskModel
            {
                TaskEntity = new NameDto {Id = Model.Id, Name = Model.Number},
                EntityType = UserTaskEntityType.PurchaseOrders,
            };

            ViewParams["Id"] = null;
            ViewParams["InputModel"] = task;

            _navigationExplorer.ShowUserTaskEdit();
        }

        /// <summary>
        /// Mirrors OpenTasksList but fetches only Completed tasks. It reuses OpenUserTasks and the
        /// same popup, so after this call that list holds completed tasks.
        /// </summary>
        private async Task CompletedTasksList()
        {
            if (!Model.Id.HasValue)
            {
                return;
            }

            var tasks = (await _userTaskService.GetByItemId(Model.Id ?? 0, UserTaskEntityType.PurchaseOrders, UserTaskStatus.Completed))?.ToList()
                        ?? new List<UserTaskListItemModel>();

            ((PurchaseOrderModel)Model).OpenUserTasks = tasks;
            RaisePropertyChanged(nameof(OpenUserTasks));

            if (tasks.Count == 1)
            {
                OpenTaskInWeb(tasks[0]);
            }
            else if (tasks.Count > 1)
            {
                IsOpenTasksWebPopupOpen = true;
            }
        }

        /// <summary>
        /// Enables the completed-task command only when the model reports at least one completed
        /// task.
        /// </summary>
        private bool CanOpenCompletedTask()
        {
            return Model.CompletedUserTasksCount > 0;
        }

        /// <summary>
        /// With forceOpenSuggest false, a new or changed Draft order is saved first so Model.Id and
        /// the number passed below reflect stored data. A forced call or a non-draft status skips
        /// the save, and Model.Id may then still be null.
        /// </summary>
        private async Task SuggestPoInternal(bool forceOpenSuggest = false)
        {
            var items = OrderItems.Where(x => !x.IsEmptyItem).ToList();

            // Any selected non-empty line switches the dialog to filter by this source order.
            var hasSelectedItems = items.Count(x => x.Selected) > 0;

            if (IsChanged || IsNew)
            {
                if (!forceOpenSuggest && PurchaseOrderStatus == PurchaseOrderStatus.Draft)
                {
                    await DraftSaveAsync();
                }
            }

            var inputParameter = new SuggestStockInputModel
            {
                SuggestStockMode = SuggestStockMode.PurchaseOrder,
                SelectedVendor = SelectedVendor,
                WarehouseTo = SelectedWarehouse,
                OrderId = Model.Id,
                OrderType = BusinessObjectType.PurchaseOrder,
                OrderNumber = Number,
                OrderStatus = (int) PurchaseOrderStatus,
                FilterBySourceOrder = hasSelectedItems
            };

            ViewParams["InputParameter"] = inputParameter;

            _navigationExplorer.ShowSuggestStockDialog(title: "Suggest PO");
        }

        /// <summary>
        /// Turns suggested lines into order lines. The whole batch is dropped if any carton
        /// breakdown contains an entry without a Carton. Lines with zero or negative quantity are
        /// removed, and nothing happens if none remain.
        /// </summary>
        private async Task PurchaseOrderStockSuggested(IList<WarehouseTransferItemDto> suggestItems)
        {
            if (suggestItems == null || suggestItems.Count == 0)
            {
                return;
            }

            if (!suggestItems.All(x => x.QtyByCartons == null || x.QtyByCartons.All(c => c.Carton != null)))
            {
                return;
            }

            suggestItems = suggestItems.Where(x => x.Qty > 0).ToList();

            if (suggestItems.Count == 0)
            {
                return;
            }

            var result = suggestItems.Select(x => x.ToPoResponse()).ToList();

            // Paired with the finally block so the busy state is cleared even when loading, saving
            // or refreshing throws.
            Wait(true);
            try
            {

            // Distinct positive item Ids let one call load each item once, even when several
            // suggestion results share an item.
            var itemIds = result.Where(x => x.ItemId > 0).Select(x => x.ItemId).Distinct().ToList();

            var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
            {
                Ids = itemIds,
                UomType = UnitOfMeasureBusinessObjectType.PurchaseOrder,
                WarehouseId = SelectedWarehouse?.Id,
                VendorId = SelectedVendor?.Id,
            });

            // New lines are inserted at the position of the empty placeholder line so it stays
            // after them.
            var emptyItemVm = OrderItems.FirstOrDefault(x => x.IsEmptyItem);

            var index = OrderItems.IndexOf(emptyItemVm);

            var vms = new List<PurchaseOrderItemViewModel>();

            foreach (var item in items)
            {
                // The line is added to vms before SetItemAsync, so the orderItems list passed in
                // already contains the line being set.
                var vm = AddNewEmptyOrderItem(false);
                vms.Add(vm);

                vm = await vm.SetItemAsync(item, false, true, orderItems: vms);
                // Clears any carton rule the item setup applied; it is set again below from the
                // item's default only when cartons are in use.
                vm.Model.CartonCBMRule = null;
                vm.Model.CartonCBMRuleId = null;

                var currentSuggestResults = result.Where(x => x.ItemId == item.Id).ToList();

                // The unit of measure comes from the first suggested line for the item and is
                // applied only when it differs from the current one.
                var suggestUom = suggestItems.FirstOrDefault(x => x.ItemId == item.Id)?.UnitOfMeasure;

                if (suggestUom?.Id != null)
                {
                    var isUomChanges = vm.SelectedUnitOfMeasure?.Id != suggestUom.Id;

                    if (isUomChanges)
                    {
                        await vm.SetUnitOfMeasure(suggestUom);
                    }
                }

                // Quantities of all results for the item are summed; for example, two results of 4
                // and 6 for the same item give Qty 10.
                vm.Qty = currentSuggestResults.Sum(x => x.Qty);
                vm.Model.WarehouseInfos = new List<OMS.Models.Shared.PurchaseOrder.PurchaseOrderItemWarehousesInfo>();

                if (UseCartons)
                {
                    vm.SelectedCartonCBMRule = item.AdditionalInfo.DefaultPurchaseCartonCBMRule;
                }
            }

            // All new lines are inserted in one batch. Totals are then recomputed before the draft
            // save so the saved order includes them, and the refresh runs after that.
            OrderItems.InsertRange(vms, index);

            UpdateTotal();

            await DraftSaveAsync(null, true);

            await RefreshInternal();
            }
            finally
            {
            Wait(false);
            }
        }
    }
}
