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
using OMS.Domain.Models.Item.ItemType;
using NLog;
using OMS.Core.Base;
using OMS.Core.Helpers.Item;
using OMS.Domain.Models.Project.StatusBanner;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.SuggestStock;
using OMS.Domain.Models.UserTask;
using OMS.ECommerce.Models;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Navigation;
using OMS.Remote.Daos;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.User;
using OMS.Reports.DataSources.Label.ProductionAssemblyLabel;
using OMS.Resources.Report;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Customer;
using OMS.UnitOfMeasure.Models;
using OMS.View.Core;
using OMS.View.Events;
using OMS.ViewModels.Core;
using OMS.ViewModels.Customer.ContactCard.Edit;
using OMS.ViewModels.Project.Edit;
using OMS.ViewModels.PurchaseOrder.Models;
using OMS.ViewModels.Quote.Edit;
using OMS.ViewModels.SalesOrder.Models;
using OMS.ViewModels.SuggestPurchaseOrder.Models;
using OMS.ViewModels.SuggestStock.Messages;
using OMS.ViewModels.UserTask.Edit;
using OMS.ViewModels.UserTask.Models;
using OMS.ViewModels.Vendor.ContactCard.Edit;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.ViewModels.Vendor.Models;
using OMS.Views.OptionWindow;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Project;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.PurchaseOrder;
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
using OMS.Models.Shared.UserTasks;
using OMS.Remote.Services.Report;
using UserTaskEntityType = OMS.Models.Shared.Enums.UserTask.UserTaskEntityType;
using OMS.CashRegister.Models;
using OMS.Client.Data.Extensions;
using OMS.Core;
using OMS.Domain.Models.SuggestPurchaseOrder;
using OMS.Domain.Models.Vendor.ContactCard.MessageHandle;
using OMS.Models.Shared.Account;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SubItem;
using OMS.Reports.DataSources.PurchaseOrder;
using OMS.Reports.Preview.Message;
using OMS.Reports.Preview.Queues;
using OMS.Reports.Preview.Queues.Queue;
using OMS.Shared.Common.Enums.Report;
using OMS.ViewModels.Core.SuggestStock;
using OMS.ViewModels.Core.SuggestStock.Messages;
using OMS.ViewModels.PriceHistory.Models;
using OMS.ViewModels.PrintDocument;
using OMS.ViewModels.Quote.Models;
using OMS.ViewModels.SalesOrder.Messages;
using OMS.ViewModels.SalesOrder.Models.SalesOrder;
using OMS.ViewModels.SuggestPurchaseOrder.Messages;
using OMS.ViewModels.SuggestPurchaseOrder.Models;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling;
using OMS.Client.Data.MireDex;
using OMS.CNC.AssemblyLabels.Models.Entities;
using OMS.ControlAndDisplay;
using OMS.Domain.Models.Account;
using OMS.Domain.Models.ItemAssembledDimension;
using OMS.Domain.Models.Purchase.PriceMatchReport;
using OMS.Domain.Models.Schedule.Common;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Vendor;
using OMS.Models.Shared;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Item.SellingItem.Purchase;
using OMS.Models.Shared.Item.SubGroup;
using OMS.Models.Shared.ItemSetup;
using OMS.Models.Shared.Vendor.Enums;
using OMS.Remote;
using OMS.Reports.Client.Dialogs;
using OMS.Reports.Common;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Preview;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums.Purchase;
using OMS.Shared.Common.Models.Documents;
using OMS.Shared.MireDex.Audit;
using OMS.ViewModels.Acknowledgement;
using OMS.ViewModels.Core.DetailedPanels.Interfaces;
using OMS.ViewModels.Core.Grid;
using OMS.ViewModels.CutOptimization;
using OMS.ViewModels.ESignature.Messages;
using OMS.ViewModels.FileManager.Models;
using OMS.ViewModels.FolderManager.Models;
using OMS.ViewModels.FolderManager.SegmentReports;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.EditItem;
using OMS.ViewModels.LotTraceability.Messages;
using OMS.ViewModels.MarkItemInactive;
using OMS.ViewModels.Production.Models;
using OMS.ViewModels.Production.Request;
using OMS.ViewModels.PurchaseOrder;
using OMS.ViewModels.PurchaseOrder.Messages;
using OMS.ViewModels.Quote;
using OMS.ViewModels.SalesOrder;
using OMS.ViewModels.SalesOrder.Models.Project;
using OMS.ViewModels.SelectItem;
using OMS.ViewModels.SelectItem.Models;
using OMS.ViewModels.Staging.Messages;
using OMS.ViewModels.TabData;
using OMS.ViewModels.Vendor;
using OMS.Views.Payment.Method;
using OMS.Views.Payment.Record;
using OMS.Resources;
using OMS.ECommerce.Models.Item;
using OMS.ECommerce.Models.Item.ItemDto;
using Console = System.Console;
using Path = System.IO.Path;
using UserTaskStatus = OMS.Models.Shared.Enums.UserTask.UserTaskStatus;
using OMS.Remote.Daos.Item;
using OMS.View.Contracts;
using OMS.ViewModels.Vendor.ContactCard.Messages;
using OMS.Remote.ApiException.Services;
using OMS.Shared.Common.Linq.Query;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.Remote.Services.Customer;
using OMS.ViewModels.Core.SuggestStock.Models;
using OMS.Domain.Models.PurchaseOrders.Shipping;
using OMS.Models.Shared.Shipping;
using OMS.ViewModels.ConfirmDialog;
using OMS.ViewModels.ConfirmDialog.Models;
using OMS.Shared.Common.Models.Messages;
using OMS.Domain.Models.File;
using OMS.Core.Constraints;
using OMS.Remote.ApiException.Base;
using OMS.Remote.Services.Global;
using OMS.Server.ApiResponse.Shared.Account;
using OMS.ViewModels.Core.Base.Order.OrderPrint;
using OMS.ViewModels.Core.LeadStockMessages;
using OMS.ViewModels.CutOptimization.Models;
using OMS.ViewModels.CutOptimization.Models.Input;
using OMS.ViewModels.Item.Contract;
using OMS.ViewModels.PurchaseOrder.Messages.MessageObjects;
using OMS.ViewModels.PurchaseOrder.PoRequests.Models;
using OMS.ViewModels.PurchaseOrder.PoRequests.PoRequestItem.Models;
using OMS.ViewModels.SalesOrder.Edit;
using OMS.ViewModels.Vendor.Messages;
using OMS.Domain.Models.Item.SubItem;
using SimpleInjector;
using OMS.ViewModels.PurchaseOrder.PoRequests;
using OMS.Domain.Models.Item.Views;
using System.Windows.Media.Effects;
using OMS.ViewModels.Item.Contract.Models;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.Item.LotTraceability;
using OMS.Domain.Models.SalesOrders;
using OMS.Models.LocalData;
using OMS.Models.Shared.Lead;
using OMS.Domain.Models.StaffTrackerBlocker;
using OMS.ViewModels.Item.Contract.Messages;
using OMS.ViewModels.Customer.ContactCard.Messages;
using OMS.ViewModels.Purchase.Messages;
using OMS.ViewModels.User.Edit;
using OMS.Domain.Models.Project;
using OMS.Models.Schedule;
using OMS.Resources.Forms;
using OMS.ViewModels.PriceHistory;
using OMS.ViewModels.PriceHistory.Messages;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Accounting.GLAccount;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.LoyaltyMessages;
using OMS.Domain.Models.Item.ProductionFile;
using OMS.Domain.Models.ItemUom;
using OMS.Domain.Models.ItemUom.Messages;
using OMS.Domain.Models.Message;
using OMS.Domain.Models.PurchaseOrders.DtoTransformers;
using OMS.Domain.Models.Purchase.PriceMatchReport.Item;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Schedule.Resources.LinkedEmployee;
using OMS.Domain.Models.StaffTrackerBlocker.Blocker;
using OMS.Domain.Models.StaffTrackerBlocker.Blocker.ScheduleCategory;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared;
using OMS.Models.Shared.Attributes;
using OMS.Models.Shared.Contracts;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.Enums;
using OMS.Models.Shared.Customer.SourceType;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Item.SubGroup;
using OMS.Models.Shared.Universal;
using OMS.ProductionManagement.Models.ProductionProfile;
using OMS.ProductionManagement.Models.ProductionProfile.Requests;
using OMS.Remote.ApiException.Services.User;
using OMS.Remote.Helpers;
using OMS.Remote.Services.Customer.Payment;
using OMS.Remote.Services.ECommerce.Order;
using OMS.Remote.Services.Item.ItemType;
using OMS.Remote.Services.PriceHistory;
using OMS.Remote.Services.Purchase;
using OMS.Remote.Services.SuggestStock;
using OMS.Remote.Services.UserManagement;
using OMS.Reports.Client;
using OMS.Reports.DataSources.Payment;
using OMS.Reports.Previewer;
using OMS.Resources.Converter;
using OMS.Schedule.Helpers;
using OMS.Server.ApiResponse.Shared.Himp.Accounting;
using OMS.Shared.Common;
using OMS.Shared.Common.Models.Account;
using OMS.Shared.Common.Models.Accounting;
using OMS.Shared.Common.Models.Purchase;
using OMS.UoM.Models.Messages;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.View;
using OMS.ViewModels.Acknowledgement.Models;
using OMS.ViewModels.Core.DetailedPanels;
using OMS.ViewModels.Core.DetailedPanels.Messages.MessageObject;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Customer.ContactCard.Messages;
using OMS.ViewModels.Customer.Messages;
using OMS.ViewModels.File.Message;
using OMS.ViewModels.File.Models;
using OMS.ViewModels.Item.Contract.Models.Messages;
using OMS.ViewModels.Item.EditItem.DetailedPanels;
using OMS.ViewModels.Item.EditItem.DetailedPanels.ItemSetupPanel.Messages.MessageObject;
using OMS.ViewModels.PurchaseOrder.Messages.MessageObject.Items;
using OMS.ViewModels.PurchaseOrder.Shipping;
using OMS.ViewModels.PurchaseOrder.Shipping.Messages.MessageObject;
using OMS.ViewModels.PurchaseOrder.Total;
using OMS.ViewModels.Quote.Messages.MessageObjects;
using OMS.ViewModels.SelectItemIdentifier.Models;
using OMS.ViewModels.Shared.Signature.Messages.MessageObject;
using OMS.ViewModels.Vendor.DetailedPanels.OrderItems;
using OMS.Reports.DataSources.Label;
using OMS.Domain.Models.Item.Sublet;
using OMS.Domain.Models.StaffTrackerBlocker.Common;
using OMS.Models.Accounting.GLAccount;
using OMS.Models.Shared.Customer.CustomerSourceType;
using OMS.Models.Shared.Item.SellingItem.CustomerItemRules;
using OMS.Models.Shared.Item.SubGroup.Parents;
using OMS.Models.Shared.ItemUom;
using OMS.Models.Shared.Lead.General;
using OMS.Models.Shared.PurchaseOrder.Shipping;
using OMS.ProductionManagement.Models.ProductionResource;
using OMS.Reports.DataSources.Label.Assembly;
using OMS.Reports.Previewer.Pdf;
using OMS.Reports.Previewer.SimpleRawPrinter;
using OMS.Remote.ApiException;
using OMS.Remote.ApiException.Services.Authentication;
using OMS.Remote.Rest.Sda.Printer;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.ECommerce.Item;
using OMS.Remote.Services.Item.Category;
using OMS.Remote.Services.Item.Identifier;
using OMS.Remote.Services.Item.SubItem;
using OMS.Remote.Services.Shipment;
using OMS.Reports.Client.Data;
using OMS.Resources.Converter.Print.UniversalBarcode;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Base.Order.OrderTemplate;
using OMS.ViewModels.Core.Message;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Core.SuggestStock.MessageObjects;
using OMS.ViewModels.Customer.ContactCard.Edit;
using OMS.ViewModels.CutOptimization.Messages;
using OMS.ViewModels.ECommerce.Messages;
using OMS.ViewModels.File;
using OMS.ViewModels.ItemData.CategoryTile;
using OMS.ViewModels.Lead.Messages;
using OMS.ViewModels.LeadStockMessages;
using OMS.ViewModels.PriceHistory.Messages.MessageObjects;
using OMS.ViewModels.ProductManager;
using OMS.ViewModels.Purchase.Models;
using OMS.ViewModels.Purchase.Models.PriceMatchReport;
using OMS.ViewModels.Report.Models;
using OMS.ViewModels.Reports;
using OMS.ViewModels.Shared.Message;
using OMS.ViewModels.Shared.Message.Models;
using OMS.ViewModels.Shared.Signature.Messages;
using OMS.ViewModels.Shared.Signature.Messages.MessageObject;
using OMS.ViewModels.UserTask.Common;
using OMS.ViewModels.UserTask.Messages;
using IzyDirectEsignWebClient.Common;
using OMS.Core.Services.Account;
using OMS.Core.Services.Customer;
using OMS.Core.Services.Vendor;
using OMS.Domain.Interface;
using OMS.Domain.Interface.Callback;
using OMS.Domain.Models;
using OMS.Remote.Services.Report;
using OMS.View.Shared.DialogService;
using OMS.ViewModels.ESignature.Models;
using OMS.ViewModels.Warehouse.Models;
using OMS.Webstore.PortalClient.Core.ControlAndDisplay;
using OMS.WindowsNotification.Service.Events;
using System.Threading;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.PurchaseOrder.Messages;
using OMS.ViewModels.PurchaseOrder.Messages.MessageObjects;
using OMS.ViewModels.PurchaseOrder.PoRequests;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel,
                PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
                IAddVendorItemsViewModel
    {
        private async Task PrintProductionLabelWithoutPrice()
        {
            // Only selected lines that hold an assembly item with an id and a quantity are
            // printed.
            var items = OrderItems.Where(x => x.Selected && x.Model.Item != null &&
                                              ((x.Model.Item.Id.HasValue && x.Model.Item.Type == ItemType.Assembly) && x.Qty.HasValue)).ToList();

            // If no selected line qualifies, every qualifying line is printed instead. If none
            // qualify at all, an empty list is sent.
            if (items.Count == 0)
            {
                items = OrderItems.Where(x => x.Model.Item != null &&
                                              ((x.Model.Item.Id.HasValue && x.Model.Item.Type == ItemType.Assembly) && x.Qty.HasValue)).ToList();
            }

            // This is a list of pairs, not a map. An item on two lines is sent twice, once with
            // each quantity.
            var itemIdsByQtyDictionary = items.Select(x => new KeyValuePair<long, decimal>(x.Model.Item.Id.Value, x.Qty.Value)).ToList();

            await _productionDoorStickerLabelService.PrintLabelWithoutPrice(itemIdsByQtyDictionary, GetMarkerLabelAprContext(items));
        }

        private ProductionMarkerLabelAprContext GetMarkerLabelAprContext(IList<PurchaseOrderItemViewModel> items)
        {
            // Only lines already saved with an id are referenced, and each id once.
            return new ProductionMarkerLabelAprContext
            {
                DocumentType = BusinessObjectType.PurchaseOrderItem,
                Ids = items.Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).Distinct().ToList()
            };
        }

        private async Task<bool> OpenTask(UserTaskStatus status)
        {
            // An unsaved order is looked up with id 0.
            var tasks = (await _userTaskService.GetByItemId(Model.Id ?? 0, UserTaskEntityType.PO, status)).ToList();

            // With exactly one matching task, its editor opens directly. With zero or several, the
            // task list opens filtered to this order and status.
            if (tasks.Count == 1)
            {
                ViewParams["Id"] = tasks.First().Id;
                _navigationExplorer.ShowUserTaskEdit();
                return true;
            }

            var inputModel = new UserTaskListInputModel
            {
                EntityId = Model.Id,
                Name = Model.Number,
                EntityType = UserTaskEntityType.PO,
                Status = status,
            };
            ViewParams["InputParameter"] = inputModel;

            _navigationExplorer.ShowUserTaskManagement();

            // The result is true on every path.
            return true;
        }

        private async Task OpenTasksList()
        {
            // An unsaved order has no tasks to show, so nothing is loaded.
            if (!Model.Id.HasValue)
            {
                return;
            }

            // Completed tasks are left out. A null result from the service is treated as an empty
            // list.
            var tasks = (await _userTaskService.GetByItemId(Model.Id ?? 0, UserTaskEntityType.PO))?.Where(t => t.Status != UserTaskStatus.Completed)
                        .ToList() ?? new List<UserTaskListItemModel>();

            ((PurchaseOrderModel)Model).OpenUserTasks = tasks;
            RaisePropertyChanged(nameof(OpenUserTasks));

            // One task opens in the web portal straight away. Several open the popup to choose
            // from, and none does nothing.
            if (tasks.Count == 1)
            {
                OpenTaskInWeb(tasks[0]);
            }
            else if (tasks.Count > 1)
            {
                IsOpenTasksWebPopupOpen = true;
            }
        }

        private void OpenTaskInWeb(INameModel task)
        {
            // A task without an id is ignored and leaves the popup as it was.
            if (task?.Id == null)
            {
                return;
            }

            // The popup is closed before navigating, so it does not stay open after a choice.
            IsOpenTasksWebPopupOpen = false;
            _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id.Value);
        }

        private void AddNewUserTask()
        {
            // The new task is linked to this order by its id and number. On an unsaved order the
            // id is null.
            var task = new UserTaskModel
            {
                TaskEntity = new NameDto {Id = Model.Id, Name = Model.Number},
                EntityType = UserTaskEntityType.PO,
            };

            ViewParams["InputModel"] = task;

            _navigationExplorer.ShowUserTaskEdit();
        }

        private async Task CompletedTasksList()
        {
            if (!Model.Id.HasValue)
            {
                return;
            }

            // Completed tasks are written into the same property as open tasks, so the one popup
            // serves both views.
            var tasks = (await _userTaskService.GetByItemId(Model.Id ?? 0, UserTaskEntityType.PO, UserTaskStatus.Completed))?.ToList()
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

        private bool CanOpenCompletedTask()
        {
            // This uses the count held on the model, not a fresh lookup.
            return Model.CompletedUserTasksCount > 0;
        }

        public async Task SearchVendorContactCards(bool selectDefault = false)
        {
            // Without a vendor, both the available and the selected contacts are cleared.
            if (SelectedVendor == null)
            {
                SelectedContactCard = new ObservableCollection<VendorContactCardShortModel>();
                ContactCards = new ObservableCollection<VendorContactCardShortModel>();

                return;
            }

            // Only contact cards of this vendor that are marked for purchase orders are requested.
            var filterModel = new VendorContactCardFilterModel
            {
                VendorIds = new List<long> {SelectedVendor.Id.Value},
                Name = string.Empty,
                PurchaseOrder = true,
            };

            var filteredEmailsResult = await _vendorService.SearchShortContactCards(filterModel);
            var result = new ObservableCollection<VendorContactCardShortModel>();

            foreach (var vendorContactCardShortModel in filteredEmailsResult.Where(x => !string.IsNullOrEmpty(x.Email)).ToList())
            {
                if (!result.Any(x => x.Email.Equals(vendorContactCardShortModel.Email, StringComparison.OrdinalIgnoreCase)))
                {
                    result.Add(vendorContactCardShortModel);
                }
            }

            // The vendor's own email is added under a "Default" group only when no card already
            // carries it.
            if (!string.IsNullOrWhiteSpace(SelectedVendor.Email) && !result.Any(x => x.Email.Equals(SelectedVendor.Email, StringComparison.OrdinalIgnoreCase)))
            {
                var vendorContactCard = new VendorContactCardShortModel
                {
                    Email = SelectedVendor.Email,
                    Title = SelectedVendor.Email,
                    ContactName = SelectedVendor.Email,
                    Group = new NameModel {Name = "Default"}
                };

                result.Add(vendorContactCard);
            }

            // The selection is replaced only on request. Otherwise the current selection is kept
            // even if the list changes.
            if (selectDefault)
            {
                SelectedContactCard = new ObservableCollection<VendorContactCardShortModel>(result.Where(x => x.CheckedByDefault));
            }

            ContactCards = result;
        }

        private async Task SuggestPo()
        {
            await SuggestPoInternal();
        }

        private async Task SuggestPoInternal(bool forceOpenSuggest = false)
        {
            // The empty placeholder line is left out, so it never counts as a selection.
            var items = OrderItems.Where(x => !x.IsEmptyItem).ToList();

            // When any line is selected, the dialog is told to filter by the source order.
            var hasSelectedItems = items.Count(x => x.Selected) > 0;

            // A changed or new draft is saved before the dialog opens, so the dialog gets an order
            // id. Orders that are not drafts, or a forced open, go ahead without saving.
            if (IsChanged || IsNew)
            {
                if (!forceOpenSuggest && PurchaseOrderStatus == PurchaseOrderStatus.Draft)
                {
                    await DraftSaveAsync();
                }
            }

            var inputParameter = new SuggestStockInputModel
            {
                SuggestStockMode = SuggestStockMode.SafetyStockToPurchaseOrder,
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

        private async Task PurchaseOrderStockSuggested(IList<WarehouseTransferItemDto> suggestItems)
        {
            if (suggestItems == null || suggestItems.Count == 0)
            {
                return;
            }

            // The whole batch is dropped, with no lines added, if any suggested row has a carton
            // breakdown containing an entry without a carton. Rows with no breakdown at all still
            // pass.
            if (!suggestItems.All(x => x.QtyByCartons == null || x.QtyByCartons.All(c => c.Carton != null)))
            {
                return;
            }

            // Rows with zero or negative quantity are dropped. If nothing is left, nothing is
            // added or saved.
            suggestItems = suggestItems.Where(x => x.Qty > 0).ToList();

            if (suggestItems.Count == 0)
            {
                return;
            }

            var result = suggestItems.Select(x => x.ToPoResponse()).ToList();

            // Every early return above happens before the busy state is set, so none of them needs
            // to clear it.
            Wait(true);

            // Only positive item ids are loaded, each once, even when several rows share an item.
            var itemIds = result.Where(x => x.ItemId > 0).Select(x => x.ItemId).Distinct().ToList();

            var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
            {
                Ids = itemIds,
                UomType = UnitOfMeasureBusinessObjectType.PurchaseOrder,
                WarehouseId = SelectedWarehouse?.Id,
                VendorId = SelectedVendor?.Id,
            });

            // New lines go at the position of the empty placeholder line, so they appear before it
            // and the placeholder stays last.
            var emptyItemVm = OrderItems.FirstOrDefault(x => x.IsEmptyItem);

            var index = OrderItems.IndexOf(emptyItemVm);

            var vms = new List<PurchaseOrderItemViewModel>();

            // Lines are created only for items the service returns, in the order it returns them.
            // An id it does not return adds no line.
            foreach (var item in items)
            {
                var vm = AddNewEmptyOrderItem(false);
                vms.Add(vm);

                // The list passed in already holds this line and the lines added before it in this
                // batch.
                vm = await vm.SetItemAsync(item, false, true, vms: vms);
                // The carton rule set while loading the item is cleared here. It is set again
                // below only when cartons are in use, so without cartons the new line has no
                // carton rule.
                vm.Model.CartonCBMRule = null;
                vm.Model.CartonCBMRuleId = null;

                // One suggested item can come back as several rows. These are merged into a single
                // order line, so rows of 4 and 6 for the same item give one line with a quantity
                // of 10.
                var currentSuggestResults = result.Where(x => x.ItemId == item.Id).ToList();

                // The unit of measure comes from the first suggested row for the item. Other rows
                // for the same item are summed as if they used that unit.
                var suggestUom = suggestItems.FirstOrDefault(x => x.ItemId == item.Id)?.UnitOfMeasure;

                if (suggestUom?.Id != null)
                {
                    var isUomChanges = vm.SelectedUnitOfMeasure?.Id != suggestUom.Id;

                    if (isUomChanges)
                    {
                        await vm.SetUnitOfMeasure(suggestUom);
                    }
                }

                vm.Qty = currentSuggestResults.Sum(x => x.Qty);
                // The new line starts with an empty warehouse breakdown, not one carried over from
                // the suggestion.
                vm.Model.WarehouseInfos = new List<OMS.Models.Shared.PurchaseOrder.PurchaseOrderItemWarehousesInfo>();

                if (UseCartons)
                {
                    vm.SelectedCartonCBMRule = item.AdditionalInfo.DefaultPurchaseCartonCBMRule;
                }
            }

            OrderItems.InsertRange(vms, index);

            UpdateTotal();

            // The order is saved as a draft right after the lines are added, then reloaded. This
            // keeps the screen in line with what was stored.
            await DraftSaveAsync(null, true);

            await RefreshInternal();

            Wait(false);
        }

        private bool CanSuggestPoSafetyStock()
        {
            // The command is enabled only while the suggest option is shown.
            return ShowSuggestPo;
        }

        private async Task PoRequests()
        {
            await PoRequests(false);
        }
    }
}
