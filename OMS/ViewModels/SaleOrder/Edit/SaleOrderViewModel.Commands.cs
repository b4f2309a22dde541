/*
 * Wires the sale order edit screen's commands to their handlers, and holds the handlers for
 * replacement purchase orders, archive items, quick-add customer, user tasks and recurring orders.
 * Each command property passes its own expression, a handler and sometimes a can-execute predicate
 * to GetCommand or GetAsyncCommand. Saving, archive lookups and select-all go to injected
 * managers. The dialog handlers put their inputs into the shared ViewParams dictionary before
 * calling _navigationExplorer, so those entries must be written before the show call. The handlers
 * share state through Model, SelectedCustomer and the Items, Customers and TruckTypes lists,
 * inserting new entries at index 0 before selecting them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using OMS.View.Core.UserControls;
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using Flurl;
using NLog;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.View.Core.Models;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.Shared.Common.Enums;
using OMS.Managers;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.View.Core;
using OMS.ViewModels.Core.Navigation;
using OMS.Domain.Models.SaleOrders;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using System.Windows.Controls;
using OMS.ViewModels.Item;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Managers.Dictionaries;
using SimpleInjector;
using OMS.ViewModels.Core.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.Domain.Base;
using OMS.Domain.Models.Item;
using OMS.Reports.DataSources;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Schedule;
using OMS.Models.Schedule;
using OMS.Quoting.Models;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core;
using OMS.ViewModels.Item.Models;
using OMS.ViewModels.SaleOrder;
using OMS.Managers.Dictionaries.Base;
using System.Xml.Schema;
using OMS.ViewModels.Item.Managers;
using OMS.Domain.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PaymentTerm;
using OMS.Navigation;
using OMS.Reports.Client;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums.Customer;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Enums.UserTask;
using OMS.ViewModels.Dictionary.RecurringOrder.Model;
using OMS.ViewModels.Core.Locators;
using OMS.Remote.Services.Orders.PurchaseOrder;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel
    {
        #region MANAGE REPLACEMENT ITEMS SCHEDULING AFTER SAVE

        /// <summary>
        /// Needs a saved order, because Model.Id.Value throws InvalidOperationException when the id
        /// is null. The service may return several ids, but only the first one is opened and
        /// linked.
        /// </summary>
        private async Task CreateDraftPurchaseOrder()
        {
            var purchaseOrderIds = await _saleOrderService.CreateDraftPurchaseOrder(Model.Id.Value, null);
            var purchaseOrderId = purchaseOrderIds?.FirstOrDefault();
            // With no purchase order created there is nothing to open, link or report.
            if (purchaseOrderId == null) return;
            // PurchaseOrderService is resolved from the container on each call, and the purchase
            // order is loaded so its Id and Number are available.
            PurchaseOrderModel po = await DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderService>().Get(purchaseOrderId.Value);
            await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, po.Id);
            // Only the first replacement purchase order is stored on the order. Any later one
            // leaves ReplacementPoId unchanged and only reports its number.
            if (Model.ReplacementPoId == null)
            {
                Model.ReplacementPoId = po.Id;
                // The value is saved with the rest of the edit.
                RaisePropertyChanged(nameof(Model.ReplacementPoId));
            }
            else
            {
                _messageDialog.Show(string.Format(Resources.Dictionary.m_ReplacementPurchaseOrderCreated, po.Number));
            }
        }

        /// <summary>
        /// Returns the user's choice as a pair of flags from at most two yes/no questions. Yes to
        /// the first gives (true, true). No then yes gives (false, false). No then no gives (true,
        /// false).
        /// </summary>
        private async Task<(bool KeepReplacement, bool KeepPoSplit)> ResolveReplacementPoSplitChoice(IList<long> itemIds)
        {
            // This notice is shown every time, before either question.
            _messageDialog.Show(Resources.Dictionary.m_ReplacementPurchaseOrderNotice);

            // A null itemIds list is reported as a count of 0.
            bool keepSplit = await _messageDialog.ShowYesNoQuestion(string.Format(Resources.Dictionary.q_ReplacementItemsOnDistinctPurchaseOrders, itemIds?.Count ?? 0));
            if (keepSplit) return (true, true);

            bool dropReplacement = await _messageDialog.ShowYesNoQuestion(Resources.Dictionary.q_ReplacementItemsPurchaseOrderSplitConsequences);
            return dropReplacement ? (false, false) : (true, false);
        }

        #endregion

        #region COMMANDS

        /// <summary>
        /// Each property supplies its own expression to GetCommand or GetAsyncCommand, together
        /// with the handler and, where given, the predicate that enables the command.
        /// </summary>
        public DelegateCommand SortCommand => GetCommand(() => SortCommand, (SortModel m) => SortItems(m));

        public DelegateCommand ClearSortingCommand => GetCommand(() => ClearSortingCommand, ClearSorting);

        public AsyncDelegateCommand<SearchFilterModel> SearchTaxItemsByNameCommand => GetAsyncCommand(() => SearchTaxItemsByNameCommand, (SearchFilterModel m) => SearchTaxItemsByName(m));

        public DelegateCommand AddNewCustomerCommand => GetCommand(() => AddNewCustomerCommand, (string m) => AddNewCustomer(m));

        public DelegateCommand ShowCustomerQuickViewCommand => GetCommand(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);

        /// <summary>
        /// Enabled only when a line is selected and new items can still be added.
        /// </summary>
        public SimpleAsyncDelegateCommand ShowItemDetailPanelCommand => GetAsyncCommand(() => ShowItemDetailPanelCommand, ShowItemDetailPanel, () => IsItemSelected() && CanAddNewItems);

        public DelegateCommand ShowPiecesPerUnitCommand => GetCommand(() => ShowPiecesPerUnitCommand, ShowPiecesPerUnit, () => IsEditingEnabledWithLinkedPickOrders);

        public SimpleAsyncDelegateCommand MemorizeRecurringCommand => GetAsyncCommand(() => MemorizeRecurringCommand, MemorizeRecurring);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, (SearchFilterModel m) => SearchCustomersByName(m));

        public AsyncDelegateCommand<SearchFilterModel> SearchRepByNameCommand => GetAsyncCommand(() => SearchRepByNameCommand, (SearchFilterModel m) => SearchRepByName(m));

        public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermsByNameCommand => GetAsyncCommand(() => SearchPaymentTermsByNameCommand, (SearchFilterModel m) => SearchPaymentTermsByName(m));

        public SimpleAsyncDelegateCommand AddNewCustomerContactCardCommand => GetAsyncCommand(() => AddNewCustomerContactCardCommand, AddNewCustomerContactCard);

        public AsyncDelegateCommand<string> AddNewCustomerContactCardForPhoneCommand => GetAsyncCommand(() => AddNewCustomerContactCardForPhoneCommand, (string m) => AddNewCustomerContactCardForPhone(m));

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerContactCardsCommand => GetAsyncCommand(() => SearchCustomerContactCardsCommand, (SearchFilterModel m) => SearchCustomerContactCards(m));

        public AsyncDelegateCommand<string> AddNewCustomerShippingAddressCommand => GetAsyncCommand(() => AddNewCustomerShippingAddressCommand, (string m) => AddNewCustomerShippingAddress(m));

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerShippingAddressCommand => GetAsyncCommand(() => SearchCustomerShippingAddressCommand, (SearchFilterModel m) => SearchCustomerShippingAddress(m));

        public SimpleAsyncDelegateCommand ShowShippingScheduleCommand => GetAsyncCommand(() => ShowShippingScheduleCommand, Schedule);

        public SimpleAsyncDelegateCommand OpenTasksListCommand => GetAsyncCommand(() => OpenTasksListCommand, OpenTasksList);

        public DelegateCommand OpenTaskInWebCommand => GetCommand(() => OpenTaskInWebCommand, (INameModel m) => OpenTaskInWeb(m));

        public DelegateCommand AddNewUserTaskCommand => GetCommand(() => AddNewUserTaskCommand, AddNewUserTask);

        public SimpleAsyncDelegateCommand CompletedTasksListCommand => GetAsyncCommand(() => CompletedTasksListCommand, CompletedTasksList, CanOpenCompletedTask);

        /// <summary>
        /// The verification step is passed as a delegate to SaveAndCloseAfterValidation. Whether
        /// the command is enabled comes from CanSaveAndCloseWithoutValidate.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> CustomerAccountVerificationCommand => GetAsyncCommand(() => CustomerAccountVerificationCommand, (BaseChildControl x) => _saleOrderSaveManager.SaveAndCloseAfterValidation(_saleOrderSaveManager.ProcessCustomerAccountVerification, x), _saleOrderSaveManager.CanSaveAndCloseWithoutValidate);

        /// <summary>
        /// Opens whatever document the clicked entry points to, using its BusinessObjectType and
        /// Id.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand(() => OpenLinkedDocumentCommand, (INameModel model) => _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id));

        public AsyncDelegateCommand<SearchFilterModel> SearchTruckTypesByNameCommand => GetAsyncCommand(() => SearchTruckTypesByNameCommand, (SearchFilterModel m) => SearchTruckTypesByName(m));

        /// <summary>
        /// The callback runs with the new truck type, which is put at the top of the list and then
        /// selected.
        /// </summary>
        public DelegateCommand AddNewTruckTypeCommand => GetCommand(() => AddNewTruckTypeCommand, (string name) => _truckTypeProvider.Add(name, model =>
        {
            TruckTypes.Insert(0, model);
            TruckType = model;
        }));

        public DelegateCommand SelectAllCommand => GetCommand(() => SelectAllCommand, _saleOrderUtilsManager.SelectAll);

        public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand(() => SearchZonesCommand, (SearchFilterModel m) => SearchZones(m));

        public AsyncDelegateCommand<SearchFilterModel> SearchCountriesCommand => GetAsyncCommand(() => SearchCountriesCommand, (SearchFilterModel m) => SearchCountries(m));

        public DelegateCommand AddNewZoneCommand => GetCommand(() => AddNewZoneCommand, (string m) => AddZone(m));

        public DelegateCommand AddNewCountryCommand => GetCommand(() => AddNewCountryCommand, (string m) => AddCountry(m));

        public DelegateCommand AfterApplyShippingDateCommand => GetCommand(() => AfterApplyShippingDateCommand, () => AfterApplyShippingDate());

        public SimpleAsyncDelegateCommand OpenItemSelectorCommand => GetAsyncCommand(() => OpenItemSelectorCommand, OpenItemSelector, () => IsEditingEnabledWithLinkedPickOrders);

        public DelegateCommand LinkToCustomerCommand => GetCommand(() => LinkToCustomerCommand, LinkToCustomer, CanLinkToCustomer);

        public SimpleAsyncDelegateCommand SetLastPriceCommand => GetAsyncCommand(() => SetLastPriceCommand, SetLastPrice, CanSetLastPrice);

        public DelegateCommand LinkDescriptionToCustomerCommand => GetCommand(() => LinkDescriptionToCustomerCommand, LinkDescriptionToCustomer, CanLinkToCustomer);

        public AsyncDelegateCommand<string> AddNewItemOrderCommand => GetAsyncCommand(() => AddNewItemOrderCommand, (string search) => AddNewItemOrder(search));

        public AsyncDelegateCommand<string> OpenAddItemDialogCommand => GetAsyncCommand(() => OpenAddItemDialogCommand, (string search) => OpenArchiveItemsDialog(search));

        public SimpleAsyncDelegateCommand AddFreightItemCommand => GetAsyncCommand(() => AddFreightItemCommand, ApplyFreight);

        /// <summary>
        /// Takes the line to mark from the command parameter. CanShowItemMarkerWizard decides
        /// whether the command is enabled.
        /// </summary>
        public DelegateCommand ShowItemMarkerWizardCommand => GetCommand(() => ShowItemMarkerWizardCommand, (SaleOrderItemViewModel m) => ShowItemMarkerWizard(m), CanShowItemMarkerWizard);

        public DelegateCommand RecalculateAreasCommand => GetCommand(() => RecalculateAreasCommand, RecalculateAreas);

        public SimpleAsyncDelegateCommand PaySaleOrderCommand => GetAsyncCommand(() => PaySaleOrderCommand, PaySaleOrder, CanPaySaleOrder);

        public DelegateCommand OpenCustomerTransactionsCommand => GetCommand(() => OpenCustomerTransactionsCommand, OpenCustomerTransactions, CanOpenCustomerTransactions);

        public DelegateCommand AddNewLabelCommand => GetCommand(() => AddNewLabelCommand, (string m) => AddNewLabel(m));
        #endregion

        #region SAVE/ EXCEPTIONS
        /// <summary>
        /// Quote saving and its check both go to _saleOrderSaveManager, so the rules live there.
        /// </summary>
        public async Task SaveQuote() => await _saleOrderSaveManager.SaveQuoteAsync();

        public bool CanSaveQuote() => _saleOrderSaveManager.CanSaveQuote();

        #endregion

        /// <summary>
        /// A null model is ignored. Otherwise the item is inserted at the top of Items before it is
        /// selected, so the selection is one of the listed items.
        /// </summary>
        public override void SetSearchItem(SellingItemModel model)
        {
            if (null == model) { return; }
            Items.Insert(0, model);
            SelectedSearchItem = model;
        }

        #region ARCHIVE

        /// <summary>
        /// Customer and warehouse are passed as null when not chosen yet. The unit of measure
        /// context is always SalesOrder.
        /// </summary>
        protected async Task<bool> OpenArchiveItemsDialog(string search)
        {
            return await _archiveItemManager.OpenAddItemDialog(new ArchiveItemOpenDialogParam
            {
                Search = search,
                CustomerId = SelectedCustomer?.Id,
                WarehouseId = Warehouse?.Id,
                UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.SalesOrder
            });
        }

        /// <summary>
        /// Takes the same parameters as OpenArchiveItemsDialog but goes through AddNewItem on the
        /// archive manager.
        /// </summary>
        protected async Task<bool> AddNewItemOrder(string search)
        {
            return await _archiveItemManager.AddNewItem(new ArchiveItemOpenDialogParam
            {
                Search = search,
                CustomerId = SelectedCustomer?.Id,
                WarehouseId = Warehouse?.Id,
                UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.SalesOrder
            });
        }

        /// <summary>
        /// The task is not awaited, so the handler returns to the event's raiser before the item
        /// has been added.
        /// </summary>
        protected void AddSearchResultFromArchiveEventHandler(object sender, AddItemFromArchiveResultEventArgs e)
            => AddSearchResultFromArchive(e.Data).Forget();

        /// <summary>
        /// An item to select in the search (a new item added from the item box) is added once, as
        /// a new line, through the search's pick.
        /// </summary>
        protected async Task<bool> AddSearchResultFromArchive(AddItemFromArchiveResult result)
        {
            if (result.SelectItemInSearch && result.Item != null)
            {
                SetSearchItem(result.Item);
                return true;
            }

            // Every other result, including one flagged for search with no item, is added to the
            // order by the shared extension.
            return await this.AddSearchResultFromArchiveToOrder<SaleOrderViewModel, SaleOrderItemViewModel>(result);
        }

        #endregion

        #region CUSTOMER

        /// <summary>
        /// The typed search text and the customer company type reach the quick-add window through
        /// ViewParams, which are set before it opens.
        /// </summary>
        private void AddNewCustomer(string customerName)
        {
            ViewParams["AddNewSearch"] = customerName;
            ViewParams["InputParameter"] = true;
            ViewParams["OrderType"] = CompanyType.Customer;

            DialogResult result = _navigationExplorer.ShowQuickAddCustomerWindow();
            // Result is a nullable bool, so both false and null (closed without a result) leave
            // the customer list unchanged.
            if (result.Result == true)
            {
                var customer = result.GetOutputResult<CustomerShortDto>();
                // A returned customer without an id is dropped and not offered in the list.
                if (customer?.Id == null) return;
                Customers.Insert(0, customer);
                SelectedCustomer = customer;
            }
        }

        #endregion


        /// <summary>
        /// Opens the additional item info panel for the selected lines (the focused line when none
        /// is ticked); ConnectedQtyCommit fills the panel.
        /// </summary>
        private async Task ShowItemDetailPanel()
        {
            await ConnectedQtyCommit();
        }

        /// <summary>
        /// Loads the order's open tasks: one opens in the web portal, several open the popup to
        /// choose from.
        /// </summary>
        private async Task OpenTasksList()
        {
            // An unsaved order has no id to look tasks up by, so nothing is loaded and the popup
            // is left as it is.
            if (!Model.Id.HasValue)
            {
                return;
            }

            // Completed tasks are filtered out here on the client side. A null service result
            // becomes an empty list, so OpenUserTasks is still cleared.
            var tasks = (await _userTaskService.GetByItemId(Model.Id.Value, UserTaskEntityType.SaleOrders))?.Where(t => t.Status != UserTaskStatus.Completed)
                        .ToList() ?? new List<UserTaskListItemModel>();

            ShowTasks(tasks);
        }

        /// <summary>
        /// Opens a new task linked to this order by its id and number.
        /// </summary>
        private void AddNewUserTask()
        {
            // An unsaved order gives the task a null id and whatever number the model has.
            var task = new UserTaskModel
            {
                TaskEntity = new NameDto { Id = Model.Id, Name = Model.Number },
                EntityType = UserTaskEntityType.SaleOrders,
            };

            // The edit dialog receives a null Id and the prepared task as InputModel, both set
            // before it is shown.
            ViewParams["Id"] = null;
            ViewParams["InputModel"] = task;

            _navigationExplorer.ShowUserTaskEdit();
        }

        /// <summary>
        /// Loads the order's completed tasks into the same popup as the open ones.
        /// </summary>
        private async Task CompletedTasksList()
        {
            if (!Model.Id.HasValue)
            {
                return;
            }

            // Unlike the open list, filtering here is by the status passed to the service. A null
            // result becomes an empty list as well.
            var tasks = (await _userTaskService.GetByItemId(Model.Id.Value, UserTaskEntityType.SaleOrders, UserTaskStatus.Completed))?.ToList()
                        ?? new List<UserTaskListItemModel>();

            ShowTasks(tasks);
        }

        /// <summary>
        /// With zero tasks the list is only cleared and nothing opens. With one task it opens
        /// directly in the web portal. With two or more the popup is opened so the user can pick
        /// one.
        /// </summary>
        private void ShowTasks(IList<UserTaskListItemModel> tasks)
        {
            Model.OpenUserTasks = tasks;
            RaisePropertyChanged("OpenUserTasks", false, true);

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
        /// Relies on the count stored on Model, not on any list loaded by CompletedTasksList.
        /// </summary>
        private bool CanOpenCompletedTask()
        {
            return Model.CompletedUserTasksCount > 0;
        }

        /// <summary>
        /// Memorizes the order as a recurring order: the order is saved as a draft first, so the
        /// recurring order is based on the stored order.
        /// </summary>
        private async Task MemorizeRecurring()
        {
            // The same required-field check as a normal save is used, with a null argument.
            if (!CanSave(null))
            {
                _messageDialog.Show(Resources.Dictionary.m_Recurring_fill_required_fields);
                return;
            }

            // Placeholder empty lines do not count, so an order holding only the empty line is
            // rejected.
            if (OrderItems.Count(x => !x.IsEmptyItem) == 0)
            {
                _messageDialog.Show(Resources.Dictionary.m_Recurring_add_items_to_order);
                return;
            }

            // When the draft save fails or is declined, the recurring dialog does not open and the
            // order stays as it is.
            if (!await _saleOrderSaveManager.SaveAsDraft(null))
            {
                return;
            }

            // Model.Id is read after the draft save, so the recurring order refers to the stored
            // order together with the selected customer.
            ViewParams["InputModel"] = new RecurringOrderInputModel
            {
                BaseOrderId = Model.Id,
                BaseOrderType = BusinessObjectType.SaleOrder,
                Customer = SelectedCustomer
            };
            _navigationExplorer.ShowRecurringOrderDialog();
        }
    }
}
