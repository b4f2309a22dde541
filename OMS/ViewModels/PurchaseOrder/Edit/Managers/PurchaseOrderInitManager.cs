/*
 * Sets up a purchase order edit view model from company settings, then fills it through one of
 * four init commands, picked by which inputs the view model already carries. Initialize passes the
 * view model to SetViewModel, and every other method reads it back with GetViewModel, so
 * Initialize must run before InitPo. InitPo also builds selector view models for custom
 * dictionaries and fields, sets visibility flags from the loaded items and registers messenger
 * handlers. The manager remembers whether the order was new and keeps a deep-cloned snapshot of a
 * loaded order. GetDifferences later compares the current model against that snapshot.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Data;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.PurchaseOrders.Comparer;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Dictionary.CustomDictionary;
using OMS.ViewModels.Dictionary.CustomField;
using OMS.ViewModels.PurchaseOrder.Edit.Commands;
using OMS.ViewModels.TransactionPanel;
using OMS.Utils.Helpers.Messenger;
using System.Linq;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.PresetSettings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Enums;
using OMS.Models.Shared.PurchaseOrder;

namespace OMS.ViewModels.PurchaseOrder.Edit.Managers
{
    /// <summary>
    /// Initialization manager for <see cref="PurchaseOrderViewModel"/>
    /// </summary>
    public class PurchaseOrderInitManager : BaseViewModelManager<PurchaseOrderViewModel>
    {
        private readonly InitNewPurchaseOrderCommand _initNewPurchaseOrderCommand;
        private readonly InitBySinglePurchaseOrderCommand _initBySinglePurchaseOrderCommand;
        private readonly InitPurchaseOrderByDraftOrdersCommand _initPurchaseOrderByDraftOrdersCommand;
        private readonly InitNewPurchaseOrderByRequestedItemsCommand _initNewPurchaseOrderByRequestedItemsCommand;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly PurchaseOrderComparer _purchaseOrderComparer;
        private readonly PurchaseOrderUtilsManager _purchaseOrderUtilsManager;
        private readonly SyncEntityManager _syncEntityManager;
        private readonly VendorService _vendorService;
        private readonly TransactionPanelViewModel _transactionPanelViewModel;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly ProjectService _projectService;

        /// <summary>
        /// Snapshot of a loaded order, taken by CloneInitialModel; it stays unset for new,
        /// draft-merged or requested-item orders.
        /// </summary>
        private PurchaseOrderModel _initialModel;
        /// <summary>
        /// True after any of the three new-order paths and false after loading an existing order;
        /// GetDifferences returns null while it is true.
        /// </summary>
        private bool _wasNew;

        public PurchaseOrderInitManager(InitNewPurchaseOrderCommand initNewPurchaseOrderCommand,
            InitBySinglePurchaseOrderCommand initBySinglePurchaseOrderCommand,
            InitPurchaseOrderByDraftOrdersCommand initPurchaseOrderByDraftOrdersCommand,
            InitNewPurchaseOrderByRequestedItemsCommand initNewPurchaseOrderByRequestedItemsCommand,
            CompanySettingsProvider companySettingsProvider,
            PurchaseOrderUtilsManager purchaseOrderUtilsManager,
            SyncEntityManager syncEntityManager,
            TransactionPanelViewModel transactionPanelViewModel,
            VendorService vendorService,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            ProjectService projectService)
        {
            _initNewPurchaseOrderCommand = initNewPurchaseOrderCommand;
            _initBySinglePurchaseOrderCommand = initBySinglePurchaseOrderCommand;
            _initPurchaseOrderByDraftOrdersCommand = initPurchaseOrderByDraftOrdersCommand;
            _initNewPurchaseOrderByRequestedItemsCommand = initNewPurchaseOrderByRequestedItemsCommand;
            _companySettingsProvider = companySettingsProvider;
            _purchaseOrderUtilsManager = purchaseOrderUtilsManager;
            _syncEntityManager = syncEntityManager;
            // The comparer is created here rather than injected, so each manager has its own
            // instance.
            _purchaseOrderComparer = new PurchaseOrderComparer();
            _transactionPanelViewModel = transactionPanelViewModel;
            _vendorService = vendorService;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _projectService = projectService;
        }

        /// <summary>
        /// Must be called before InitPo or any Init method, because they all fetch the view model
        /// that is stored here.
        /// </summary>
        public void Initialize(PurchaseOrderViewModel vm)
        {
            SetViewModel(vm);
            _purchaseOrderUtilsManager.Initialize(vm);
        }

        /// <summary>
        /// Performs async initialization for Purchase Order ViewModel in <see cref="PurchaseOrderInitManager"/>
        /// </summary>
        public async Task<bool> InitPo()
        {
            var vm = GetViewModel();

            // A fresh collection on every run, so payment term orders from an earlier init are
            // dropped.
            vm.RelatedPaymentTermOrders = new ObservableRangeCollection<ViewModels.PurchaseOrder.Edit.PaymentTerms.PurchaseOrderPaymentTermOrderViewModel>();

            CompanySettingsDto settings = await _companySettingsProvider.Get();

            // CanSetTime is true when either selector is on; for example, EnableShippingTime false
            // and DateSelector true gives CanSetTime true, ShowTimeSelector false and
            // ShowDateSelector true.
            vm.OrderDateSettings = new OrderDateSettingsModel
            {
                CanSetTime = settings.EnableShippingTime || settings.DateSelector,
                ShowTimeSelector = settings.EnableShippingTime,
                ShowDateSelector = settings.DateSelector,
                AutoOpenOptions = settings.AutoOpenOptions, 
                PromptForShippingTime = settings.PromptForShippingTime
            };

            vm.AddressValidationSettingsRule = settings.PurchaseOrderShipToSettings;
            vm.DoNotRecalculateQtyAfterUnitPerCaseUpdated = settings.PODoNotRecalculateQtyAfterUnitPerCaseUpdated;

            // Brands validation is on only when the form builder marks Brands as required; a
            // missing Brands group or model counts as false.
            vm.EnabledBrandsValidation = _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.Brands?.Model?.IsRequired ?? false;

            vm.RequirePoTerm = settings.PurchaseOrderPaymentTermsRequired;
            // The change is raised explicitly here, unlike the flags around it.
            vm.RaisePropertyChanged(() => vm.RequirePoTerm);

            vm.RequireVendorAcknowledgment = settings.RequireVendorAcknowledgment;
            vm.UseConsignment = settings.VendorConsignment;
            vm.UseCartons = settings.VendorUseCartons;
            vm.AutomaticallyRoundUpQty = settings.AutomaticallyRoundUpQty;
            vm.InsertHeaderLineOnPurchaseOrder = settings.InsertHeaderLineOnPurchaseOrder;

            var timeModels = await _companySettingsProvider.GetPresetTimesSettings();
            var dayModels = await _companySettingsProvider.GetFilteredPresetDaysSettings();

            vm.PresetDays = new(dayModels);
            vm.PresetTimes = new(timeModels);

            // The confirmed date and time pickers get their own collection objects, built from a
            // second call to the same provider methods.
            var confirmedTimeModels = await _companySettingsProvider.GetPresetTimesSettings();
            var confirmedDayModels = await _companySettingsProvider.GetFilteredPresetDaysSettings();

            vm.ConfirmedPresetDays = new(confirmedDayModels);
            vm.ConfirmedPresetTimes = new(confirmedTimeModels);

            vm.OrderItems = new();
            // The view and its filter are tied to this new OrderItems instance; if OrderItems is
            // later replaced by another collection, this view does not follow it.
            vm.OrderItemsView = CollectionViewSource.GetDefaultView(vm.OrderItems);
            vm.OrderItemsView.Filter = vm.FilterItems;

            vm.ExpensesView = CollectionViewSource.GetDefaultView(vm.Expenses);
            vm.ExpensesView.Filter = vm.FilterExpenses;

            vm.Vendors = new();
            vm.FilteredItems = new List<PurchaseOrderItemViewModel>();

            // The injected transaction panel is pointed back at this view model and marked as an
            // order edit page.
            vm.TransactionPanel = _transactionPanelViewModel;
            vm.TransactionPanel.ParentViewModel = vm;
            vm.TransactionPanel.PageType = PageType.OrderEdit;

            // The checks run in this order, so an existing id wins over everything else. For
            // example, with PurchaseOrderId 5 and draft ids both set, only the single order is
            // loaded and the drafts are ignored.
            if (vm.PurchaseOrderId.HasValue || vm.Model.Id.HasValue)
            {
                await InitBySingleOrder();
            }
            else if (vm.DraftPurchaseOrdersToMergeIds != null)
            {
                await InitByListRequestOrders();
            }
            else if (vm.LinkedItemVendor != null)
            {
                // The linked vendor is loaded by id into InitVendor before the new order is
                // created, and requested items are added after the terms template is set.
                vm.InitVendor = await _vendorService.LoadById(vm.LinkedItemVendor.VendorId);
                await InitNewOrder();
                vm.TermsAndConditions = settings.PurchasesTermsAndConditionsTemplate;
                await InitNewPurchaseOrderByRequestedItems();
            }
            else if (vm.RequestedItemIds != null)
            {
                await InitNewOrder();
                vm.TermsAndConditions = settings.PurchasesTermsAndConditionsTemplate;
                await InitNewPurchaseOrderByRequestedItems();
            }
            else
            {
                await InitNewOrder();
                vm.TermsAndConditions = settings.PurchasesTermsAndConditionsTemplate;
            }

            // Skipped when the custom data is already marked as initialized, so the selectors are
            // not built a second time.
            if (!vm.CustomOrderDataInitialized)
            {
                List<CustomDictionaryOrderSelectorViewModelViewModel> customDictionaryModels = new List<CustomDictionaryOrderSelectorViewModelViewModel>();

                // A null list is replaced with an empty one, so the loop is safe and the model
                // keeps a non-null list.
                vm.Model.CustomDictionaries ??= new List<CustomDictionaryOrderValueModel>();

                foreach (var model in vm.Model.CustomDictionaries)
                {
                    var item = DependencyLocatorBase.DependencyContainer.Resolve<CustomDictionaryOrderSelectorViewModelViewModel>();
                    item.Model = model;
                    item.ParentViewModel = vm;
                    // Initialize is not awaited, so a selector may still be loading after InitPo
                    // returns.
                    item.Initialize().Forget();
                    customDictionaryModels.Add(item);
                }

                vm.CustomDictionaries = new(customDictionaryModels);

                List<CustomFieldOrderSelectorViewModelViewModel> customFieldModels = new List<CustomFieldOrderSelectorViewModelViewModel>();

                vm.Model.CustomFields ??= new List<CustomFieldValueModel>();

                foreach (var model in vm.Model.CustomFields)
                {
                    var item = DependencyLocatorBase.DependencyContainer.Resolve<CustomFieldOrderSelectorViewModelViewModel>();
                    item.Model = model;
                    item.ParentViewModel = vm;
                    item.Initialize().Forget();
                    customFieldModels.Add(item);
                }

                vm.CustomFields = new(customFieldModels);

                // The column that custom fields are placed after comes from the form builder; when
                // it is null or empty, the area dictionary column is used.
                var putAfter = (_formBuilderSettingsManager.FormBuilderSettingsViewModel?.PurchaseOrder as IFormBuilderGroupParentViewModel)?.GetPutCustomFieldAfterColumnName();
                if (string.IsNullOrEmpty(putAfter))
                {
                    putAfter = vm.AreaDictionaryName;
                }

                CustomOrderDataManager.MapCustomOrderDataToViewModel(vm, vm.OrderItems, putAfter);
            }

            vm.UpdateRowNumbers();

            // For drop-ship or draft orders these two flags are not touched and keep their earlier
            // values.
            if (!vm.IsDropShip && !vm.IsDraft)
            {
                // Each column is shown when at least one item has a positive quantity; for
                // example, one item with ReceivedQty 2 turns ShowReceiveQty on.
                vm.ShowReceiveQty = vm.OrderItems.Count(x => x.ReceivedQty > 0) > 0;
                vm.ShowReturnQty = vm.OrderItems.Count(x => x.ReturnQty > 0) > 0;
            }

            vm.CanShowReservedToStock = vm.OrderItems != null && vm.OrderItems.Count(x => x.QtyReservedToStock > 0) > 0;

            // Both conditions must hold: the company setting is on and the order has linked sale
            // orders.
            vm.CanReceiveWithCreateInvoice = settings.CanReceiveWithInvoiceFromPurchaseOrder &&
                                             vm.Model.HasLinkedSaleOrders;

            vm.Notes = vm.Model.TryInitOrderNotes(BusinessObjectType.PurchaseOrder, string.Empty);

            // Started without awaiting, like the request list initialization below.
            vm.SearchTruckTypesByName(null).Forget();

            vm.PurchaseOrderRequestListShortViewModel.Initialize().Forget();

            vm.RaiseServicePoStatus();

            // The manager is passed as the third argument of each registration, next to the view
            // model's handler.
            vm.Messenger.Register<UpdateUserTasksCountModel>(EventMessageTypes.UpdateTasksCount, vm.UpdateTasksCount, this);
            vm.Messenger.Register<ApprovePurchaseOrderModel>(EventMessageTypes.PurchaseOrderModelApproved, vm.ApprovePurchaseOrder, this);
            vm.Messenger.Register<long>(EventMessageTypes.PurchaseOrderModelRejected, vm.RejectByUserPurchaseOrder, this);

            // Only items that are not empty placeholders get their vendor description checked.
            var placeholderChipset = vm.OrderItems.Where(x => x.IsEmptyItem == false);

            foreach (var orderItem in placeholderChipset)
            {
                orderItem.CheckVendorDescription();
            }

            // Returns true even when the init commands above returned false.
            return true;
        }

        public async Task<bool> InitNewOrder()
        {
            var vm = GetViewModel();

            // The new-order command works on the view model directly; its result is passed on
            // unchanged.
            var result =  await _initNewPurchaseOrderCommand.ExecuteAsync(vm);

            _wasNew = true;

            return result;
        }

        public async Task<bool> InitBySingleOrder()
        {
            var vm = GetViewModel();

            // An opener hands the order's id as PurchaseOrderId; the command loads by the model's id.
            vm.Model.Id ??= vm.PurchaseOrderId;

            // The command result is returned at the end, after status, projects and the snapshot
            // have been set up.
            var result = await _initBySinglePurchaseOrderCommand.ExecuteAsync(vm);

            // Copies the id the command left on the model back to the view model.
            vm.Id = vm.Model.Id;

            await _syncEntityManager.LoadStatus(vm);

            if (vm.Model.Id != null)
            {
                // Projects are loaded only when the model has an id.
                var linkProjects = await _projectService.LoadByOrderAsync(vm.Model.Id.Value, BusinessObjectType.PurchaseOrder);

                // Projects with a null or empty status are dropped; for example, three linked
                // projects with one empty status leave two.
                vm.Projects = linkProjects.Select(x => x.Project).Where(x => !string.IsNullOrEmpty(x.Status)).ToList();
            }

            // Marks the order as loaded, which lets GetDifferences compare it.
            _wasNew = false;

            vm.UpdateCounts();

            // The snapshot is taken after the load and status steps, so only edits made after this
            // point count as differences.
            CloneInitialModel();

            return result;
        }

        public async Task<bool> InitByListRequestOrders()
        {
            var vm = GetViewModel();

            // Builds the order from the draft orders whose ids the view model carries.
            var result = await _initPurchaseOrderByDraftOrdersCommand.ExecuteAsync(vm);

            _wasNew = true;

            return result;
        }

        public async Task<bool> InitNewPurchaseOrderByRequestedItems()
        {
            var vm = GetViewModel();

            // Adds the requested items to an order that InitNewOrder has already set up, since
            // InitPo always calls that first.
            var result = await _initNewPurchaseOrderByRequestedItemsCommand.ExecuteAsync(vm);

            _wasNew = true;

            return result;
        }

        /// <summary>
        /// Returns null for orders that were new at init; otherwise it returns the comparer's
        /// differences between the snapshot and the current model.
        /// </summary>
        public string GetDifferences(CompanySettingsDto settings)
        {
            if (_wasNew)
            {
                return null;
            }

            var vm = GetViewModel();

            // Overwrites the model's item list with the non-empty item models before comparing, so
            // placeholder rows are not counted; the model keeps this list afterwards.
            vm.Model.OrderItems = _purchaseOrderUtilsManager.GetNotEmptyItemModels();

            return _purchaseOrderComparer.CalculateDifferences(_initialModel, vm.Model, settings);
        }

        private void CloneInitialModel()
        {
            var vm = GetViewModel();

            // A null clone leaves _initialModel null and ends the method early.
            _initialModel = vm.Model.DeepClone();

            if (_initialModel == null)
            {
                return;
            }

            // The items are replaced with per-item copies, so later edits to the live items do not
            // reach the snapshot through shared item objects.
            _initialModel.OrderItems = vm.Model.OrderItems
                .Select(x => x.Copy()).ToList();
        }
    }
}
