/*
 * Prepares a SaleOrderViewModel for editing. It either loads an existing order (by id or from a
 * preset InitOrderModel) or builds a new one, then wires up the item and expense views, the
 * payment and transaction panels, custom dictionaries and fields, attachments and permission
 * flags. While Init rebuilds this state, the view model and its child view models are registered
 * for suppression; the finally block releases them, recalculates totals and marks the view model
 * initialized whether or not loading failed. Init stores the view model in the base manager, and
 * GetDifferences, ReloadPayment and CloneInitialModel read it back through GetViewModel, so Init
 * must run first. For existing orders, a snapshot taken during load is the baseline that
 * GetDifferences compares the edited order against.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.ViewModels;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Comparer;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder;
using OMS.Quoting.Models.SaleOrder;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.View.Core.Extensions;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Dictionary.CustomDictionary;
using OMS.ViewModels.Dictionary.CustomField;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Edit.Commands.Init;
using OMS.ViewModels.SaleOrder.Edit.Commands.Models;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.Managers.Models;
using OMS.ViewModels.TransactionPanel;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.SaleOrder.Managers;

public class SaleOrderInitManager : BaseViewModelManager<SaleOrderViewModel>
{
    /// <summary>
    /// Snapshot of the order as loaded. It is set only by CloneInitialModel on the existing-order
    /// path and is the baseline GetDifferences compares against.
    /// </summary>
    private SaleOrderModel _initialModel;
    /// <summary>
    /// True when the last Init built a new order. GetDifferences then returns null, because no
    /// load-time snapshot exists to compare with.
    /// </summary>
    private bool _wasNew;

    private readonly InitNewSaleOrderCommand       _initNewSaleOrderCommand;
    private readonly InitExistingSaleOrderCommand  _initExistingSaleOrderCommand;
    private readonly InitSaleOrderItemsCommand     _initSaleOrderItemsCommand;
    private readonly SaleOrderSplitManager         _saleOrderSplitManager;
    private readonly SaleOrderComparer             _saleOrderComparer;
    private readonly SaleOrderUtilsManager         _saleOrderUtilsManager;
    private readonly SaleOrderItemService          _saleOrderItemService;
    private readonly PaymentService                _paymentService;

    private readonly LoggerFactory                _logger;
    private readonly ItemService                  _itemService;
    private readonly CompanySettingsProvider      _companySettingsProvider;
    private readonly SecurityManager              _securityManager;
    private readonly SyncEntityManager            _syncEntityManager;
    private readonly TransactionPanelViewModel    _transactionPanelViewModel;
    private readonly IFormBuilderSettingsManager  _formBuilderSettingsManager;
    private readonly ProjectService               _projectService;
    private readonly SaleOrderCalculateManager    _saleOrderCalculateManager;

    public SaleOrderInitManager(InitNewSaleOrderCommand initNewSaleOrderCommand, 
        InitExistingSaleOrderCommand initExistingSaleOrderCommand,
        SaleOrderSplitManager saleOrderSplitManager,
        SaleOrderUtilsManager saleOrderUtilsManager,
        SaleOrderItemService saleOrderItemService,
        InitSaleOrderItemsCommand initSaleOrderItemsCommand,
        PaymentService paymentService,
        LoggerFactory logger,
        ItemService itemService,
        CompanySettingsProvider companySettingsProvider,
        SyncEntityManager syncEntityManager,
        TransactionPanelViewModel transactionPanelViewModel,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        ProjectService projectService,
        SaleOrderCalculateManager saleOrderCalculateManager,
        SecurityManager securityManager)
    {
        _initNewSaleOrderCommand = initNewSaleOrderCommand;
        _initExistingSaleOrderCommand = initExistingSaleOrderCommand;
        _saleOrderSplitManager = saleOrderSplitManager;
        _saleOrderUtilsManager = saleOrderUtilsManager;
        _saleOrderComparer = new SaleOrderComparer();
        _saleOrderItemService = saleOrderItemService;
        _initSaleOrderItemsCommand = initSaleOrderItemsCommand;
        _paymentService = paymentService;
        _logger = logger;
        _itemService = itemService;
        _companySettingsProvider = companySettingsProvider;
        _syncEntityManager = syncEntityManager;
        _transactionPanelViewModel = transactionPanelViewModel;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _projectService = projectService;
        _saleOrderCalculateManager = saleOrderCalculateManager;
        _securityManager = securityManager;
    }

    /// <summary>
    /// Returns true both on success and when a failure is logged and swallowed. Because
    /// IsInitialized is set to false early in the method, an exception after that point is rethrown
    /// only if something in between set the flag back to true. initItemIds is used only for new
    /// orders. skipRefreshPayment skips payment panel initialization and the pushing of
    /// ReceivePayment into the payment view.
    /// </summary>
    public async Task<bool> Init(SaleOrderViewModel viewModel, long? id, long?[] initItemIds = null, bool skipRefreshPayment = false)
    {
        try
        {
            // The view model is stored for GetViewModel and registered for suppression;
            // ReleaseSuppressedViewModels in the finally block undoes the registration.
            SetViewModel(viewModel);
            AddSuppressedViewModel(viewModel);
            viewModel.IsInitialized = false;
            // Customer PO requirement validation stays off for the whole load and is switched back
            // on in the finally block.
            viewModel.SuppressCustomerPoRequirementValidation(true);

            CompanySettingsDto settings = await _companySettingsProvider.Get();

            // A null role list becomes empty, so the hold-permission check further down simply
            // finds no role instead of failing.
            var roles = _securityManager.CurrentUser.Roles ?? new List<UserRoles>();

            viewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated = settings.SaleOrderShipOrderDoNotRecalculateQtyAfterUnitPerCaseUpdated;
            viewModel.AutomaticallyTaxRecalculation = settings.AutomaticallyTaxRecalculationOnSaleOrder;
            viewModel.DefaultTaxItem = settings.DefaultTaxItem;

            viewModel.Actions = new List<ActionModel>();
            _saleOrderUtilsManager.Initialize(viewModel);
            // If the form builder has no Item or PiecesPerUnit settings, the interpolation inserts
            // an empty string and the message starts with a space.
            viewModel.PiecesPerUnitWarningMessage = $"{_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.PiecesPerUnit?.DisplayName} rule is empty on Item";

            // When a split copy is present, the items tab is opened now. Later, the grid is padded
            // with empty rows and the split data is copied in.
            viewModel.SplitSaleOrderCopyModel = _saleOrderSplitManager.ReadSaleOrderSplittedModel();

            viewModel.ContactCardRequiredOnAddressPopup = settings.ContactCardRequiredOnSaleOrderAddressPopup;

            if (viewModel.SplitSaleOrderCopyModel != null)
            {
                viewModel.SelectMenu(OrderEditTabMenu.OrderItems);
            }
            
            if (viewModel.SaleOrderSplitShippingBalancePanel != null)
            {
                viewModel.SaleOrderSplitShippingBalancePanel.IsVisiblePanel = false;
                viewModel.SaleOrderSplitShippingBalancePanel.ClearData();
            }
            
            if (viewModel.PaymentPanel != null)
            {
                AddSuppressedViewModel(viewModel.PaymentPanel.PaymentViewModel as NotificationObject);
                viewModel.PaymentPanel.PaymentViewModel.NeedPayment = false;
                viewModel.PaymentPanel.OverrideDueAmount = null;
            }

            // Selection state is captured before OrderItems is replaced below. Positions are
            // counted among non-empty rows only. If nothing was selected, selectedItem stays 0, so
            // the first row is selected after reload. If the selected row was not among the
            // non-empty rows, IndexOf gives -1 and RestoreSelectedItems skips restoring.
            int selectedItem = 0;
            var checkedItemsIndexes = new List<int>();

            if (viewModel.OrderItems != null)
            {
                foreach (var orderItem in viewModel.OrderItems)
                {
                    AddSuppressedViewModel(orderItem);
                }

                var items = viewModel.OrderItems
                    ?.Where(x => !x.IsEmptyItem)
                    .ToList();

                if (items != null)
                {
                    if (viewModel.SelectedOrderItem != null)
                    {
                        selectedItem = items.IndexOf(viewModel.SelectedOrderItem);
                    }

                    foreach (var orderItem in items.Where(x => x.Selected))
                    {
                        checkedItemsIndexes.Add(items.IndexOf(orderItem));
                    }
                }
            }

            // A fresh collection replaces the old rows, which is why selection was read first. The
            // default view is tied to a collection instance, so OrderItemsView and its filter must
            // be recreated right after; the same applies to Expenses.
            viewModel.OrderItems = new ObservableRangeCollection<SaleOrderItemViewModel>();

            // The extended info panel opens if any one of the three settings requires header data.
            viewModel.IsVisibleInfoPanel = settings.SaleOrderRequiredPaymentTerm ||
                                           settings.SalesRepOnSalesOrderMandatory ||
                                           settings.ExtendedHeaderViewOnSalesOrderByDefault;
            viewModel.OrderItemsView = CollectionViewSource.GetDefaultView(viewModel.OrderItems);
            viewModel.OrderItemsView.Filter = viewModel.FilterItems;
            viewModel.Expenses = new ObservableRangeCollection<OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses.SaleOrderItemExpenseItemViewModel>();
            viewModel.ExpensesView = CollectionViewSource.GetDefaultView(viewModel.Expenses);
            viewModel.ExpensesView.Filter = viewModel.FilterExpenses;
            viewModel.ItemsRadioButtonIsChecked = true;
            viewModel.Customers = new ObservableRangeCollection<CustomerShortDto>();
            viewModel.ContactCards = new ObservableCollection<CustomerContactCardShortModel>();
            viewModel.RequiredEmail = false;
            viewModel.SelectedContactCard = new ObservableCollection<CustomerContactCardShortModel>();
            viewModel.RequiredEmail = settings.SaleOrderRequiredEmail;
            viewModel.ShippingAddresses = new ObservableRangeCollection<CustomerAddressDto>();
            viewModel.RealtedQuoteInfo = new ObservableRangeCollection<SaleOrderItemRealtedQuoteInfoModel>();
            viewModel.PaymentTerms = new ObservableRangeCollection<PaymentTermDto>();
            viewModel.SalesRepresentatives = new ObservableRangeCollection<SalesRepresentativeDto>();
            // The transaction panel instance is injected and shared. ParentViewModel is how
            // TransactionPanel_Initialized finds this order again.
            viewModel.TransactionPanel = _transactionPanelViewModel;
            viewModel.TransactionPanel.ParentViewModel = viewModel;
            viewModel.TransactionPanel.PageType = PageType.SalesOrders;

            // An id takes precedence: if both an id and InitOrderModel are set, only the id is
            // written to the current model and InitOrderModel is ignored.
            if (id != null || viewModel.InitOrderModel != null)
            {
                _wasNew = false;

                if (id != null)
                {
                    viewModel.Model.Id = id;
                }
                else
                {
                    viewModel.Model = viewModel.InitOrderModel;
                }

                // Paired with RememberSavedTermBasis near the end of Init, so the term basis is
                // captured only after the order is fully loaded.
                viewModel.ForgetSavedTermBasis();
                await _initExistingSaleOrderCommand.ExecuteAsync(viewModel);
                if (!skipRefreshPayment)
                {
                    InitPaymentPanel(viewModel);
                }

                // Not awaited; Projects is filled later. When the order came from InitOrderModel
                // with a null id, InitProject returns without loading.
                _ = InitProject(viewModel, id);
                // Removing before adding keeps a single subscription when Init runs repeatedly
                // against the shared transaction panel. Initialize is not awaited, and the handler
                // does its work when initialization completes.
                viewModel.TransactionPanel.Initialized.Remove(TransactionPanel_Initialized);
                viewModel.TransactionPanel.Initialized.Add(TransactionPanel_Initialized);
                _ = viewModel.TransactionPanel.Initialize();
                // Group totals are refreshed before the snapshot is taken, so the baseline for
                // GetDifferences reflects the computed group amounts. Later steps, such as sales
                // rep defaulting, happen after the snapshot.
                UpdateGroupAmounts(viewModel);
                CloneInitialModel();
                InitCustomColumns(viewModel);
                viewModel.NeedReorganizeDiscount = viewModel.DiscountAmount > 0;
            }
            else
            {
                // The new-order path takes no snapshot, loads no projects and does not refresh
                // group amounts.
                _wasNew = true;
                await _initNewSaleOrderCommand.ExecuteAsync(viewModel);
                if (!skipRefreshPayment)
                {
                    InitPaymentPanel(viewModel);
                }

                viewModel.TransactionPanel.Initialized.Remove(TransactionPanel_Initialized);
                viewModel.TransactionPanel.Initialized.Add(TransactionPanel_Initialized);
                _ = viewModel.TransactionPanel.Initialize();
                InitCustomColumns(viewModel);
                // Null ids are dropped. Each loaded item goes into the first empty row, or into a
                // newly added row if none is empty. SetItemAsync is not awaited, so rows may still
                // be filling while Init continues.
                if (initItemIds?.Length > 0)
                {
                    var sellingItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
                    {
                        Ids = initItemIds.Where(x => x.HasValue).Select(x => x!.Value).ToList(),
                        UomType = UnitOfMeasureBusinessObjectType.CatalogItem,
                        CustomerId = viewModel.Model.Customer?.Id,
                        WarehouseId = viewModel.Model.Warehouse?.Id,
                        AllocationWarehouseId = viewModel.Model.AllocationWarehouse?.Id,
                        ExcludeStorageLocations = settings.DontAutomaticallyAllocateFromStorageLocation,
						LoadAllPriceLevels = true,
                    });

                    foreach (var item in sellingItems)
                    {
                        var orderItemViewModel = viewModel.OrderItems
                                                          .FirstOrDefault(x => x.IsEmptyItem)
                                                 ?? viewModel.AddNewEmptyOrderItem();

                        _ = orderItemViewModel.SetItemAsync(item);
                    }
                }
            }

            await viewModel.ValidateCustomerPOUnique();
           
            // Records the shipment date as loaded, before any edits.
            viewModel.OriginalShipmentDate = viewModel.ShipmentDate;
            _ = viewModel.InitDeliveryTotals();

            // Requested items are applied only when the model has no lines yet; entries without an
            // id are ignored. Each loaded item is matched back to its request by Id to take the
            // quantity and case pack.
            if (viewModel.Model.OrderItems.Count == 0 && 
                viewModel.RequestedItems != null &&
                viewModel.RequestedItems.Any())
            {
                var serviceModels = viewModel.RequestedItems.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
                var sellingItems = await _itemService.LoadSellingItemsByIds(
                    new LoadSellingItemsByIdsModel
                    {
                        Ids = serviceModels,
                        UomType = UnitOfMeasureBusinessObjectType.CatalogItem,
                        CustomerId = viewModel.Model.Customer?.Id,
                        WarehouseId = viewModel.Model.Warehouse?.Id,
                        AllocationWarehouseId = viewModel.Model.AllocationWarehouse?.Id,
                        ExcludeStorageLocations = settings.DontAutomaticallyAllocateFromStorageLocation,
						LoadAllPriceLevels = true,
                    });

                foreach (var item in sellingItems)
                {
                    var orderModel = viewModel.RequestedItems.FirstOrDefault(x => x.Id == item.Id);

                    var orderItemViewModel = viewModel.OrderItems.FirstOrDefault(x => x.IsEmptyItem)
                                             ?? viewModel.AddNewEmptyOrderItem(false);

                    // Awaited, so the rate override below is written only after SetItemAsync has
                    // completed for the row.
                    await orderItemViewModel.SetItemAsync(item, qty: orderModel?.Qty, casePack: orderModel?.CasePack);

                    // RatePerPiece takes precedence over ItemCost. For a request with RatePerPiece
                    // 2.5 and ItemCost 10, only RatePerPiece 2.5 is applied and Rate is left as
                    // the item set it.
                    if (orderModel?.RatePerPiece != null)
                    {
                        orderItemViewModel.RatePerPiece = orderModel.RatePerPiece;
                    }
                    else if (orderModel?.ItemCost != null)
                    {
                        orderItemViewModel.Rate = orderModel.ItemCost;
                    }
                }
            }

            // Rows and expenses created during this load are registered for suppression as well.
            // ReleaseSuppressedViewModelsInternal clears the flag on each of them in the finally
            // block.
            foreach (var orderItem in viewModel.OrderItems)
            {
                AddSuppressedViewModel(orderItem);
            }

            foreach (var orderItem in viewModel.Expenses)
            {
                AddSuppressedViewModel(orderItem);
            }

            viewModel.HidePaymentsTotalBlock = viewModel.SaleOrderType == SaleOrderType.SaleQuote;

            // Links the new order to its source and pads the grid to 35 rows. For example, an
            // order with 12 rows gets 23 empty rows added. CopySplittedInfo is not awaited.
            if (viewModel.SplitSaleOrderCopyModel != null)
            {
                viewModel.Model.SplittedFromId = viewModel.SplitSaleOrderCopyModel.Model.Id;
                viewModel.SplittedSaleOrder = true;
                viewModel.SplittedRequirements = viewModel.SplitSaleOrderCopyModel.Requirements;

                for (var i = viewModel.OrderItems.Count; i < 35; i++)
                {
                    var emptyItem = viewModel.AddNewEmptyOrderItem(false);
                    viewModel.OrderItems.Add(emptyItem);
                }
                
                _ = _saleOrderSplitManager.CopySplittedInfo(viewModel, viewModel.SplitSaleOrderCopyModel);
            }

            viewModel.TransactionPanel.Customer = viewModel.Model.Customer;
            viewModel.TransactionPanel.ParentId = viewModel.Model.Id;
            viewModel.TransactionPanel.CanUseUserTasks = true;
            // Payment entry is allowed only for not-processed, Approved, Hold, OnHold, Open or
            // shipped orders, and then only if the model allows it. Any other status yields false
            // regardless of Model.CanAddPayment. The same rule is applied again in ReloadPayment.
            viewModel.CanAddPayment = viewModel.SalesOrderStatus.IsNotProcessed() || viewModel.SalesOrderStatus is SaleOrderStatus.Approved or SaleOrderStatus.Hold or SaleOrderStatus.OnHold or SaleOrderStatus.Open || viewModel.SalesOrderStatus.IsShipped()
                ? viewModel.Model.CanAddPayment
                : false;

            // The payment view becomes read-only whenever payments cannot be added.
            viewModel.PaymentPanel.PaymentViewModel.IsView = !viewModel.CanAddPayment;
            viewModel.ShowPaymentsPanel = true;

            viewModel.Model.TryInitOrderNotes(BusinessObjectType.SaleOrder);

            // Restored against the rebuilt OrderItems, so the captured positions must fall within
            // the new collection.
            RestoreSelectedItems(viewModel, selectedItem, checkedItemsIndexes);

            viewModel.UpdateHasSelected();

            // With no sales rep set, a default built from the order's creator is offered first in
            // the list, unless the setting hides it. The default is assigned only when a customer
            // is already selected. If the setting hides the creator,
            // SalesRepresentativeDefaultModel is not set here and keeps whatever value it already
            // held.
            if (viewModel.SalesRepresentative == null)
            {
                if (!settings.DoNotShowUserAsSalesRepOnSalesOrder)
                {
                    viewModel.SalesRepresentativeDefaultModel = new SalesRepresentativeDto()
                    {
                        SalesRepInitial = viewModel.Model.CreatedBy,
                        Name = viewModel.Model.CreatedBy,
                    };

                    viewModel.SalesRepresentatives.Insert(0, viewModel.SalesRepresentativeDefaultModel);
                }

                if (viewModel.SelectedCustomer != null && viewModel.SalesRepresentative == null)
                {
                    viewModel.SalesRepresentative = viewModel.SalesRepresentativeDefaultModel;
                }
            }
            else
            {
                viewModel.PrefilledSalesRepresentative = viewModel.SalesRepresentative;
            }

            _saleOrderUtilsManager.CheckCanCreateInvoice();

            // Unsaved orders have no number, so the title falls back to the order type's
            // description.
            var title = viewModel.Number ?? viewModel.SaleOrderType.GetEnumDescription();
            viewModel.ChangeTitle(title);

            var orderItems = viewModel.OrderItems
                                      .Where(x => !x.IsEmptyItem)
                                      .ToList();

            // The order is treated as drop ship only when every non-empty row is drop ship. For
            // example, three rows that are all drop ship give true, while one normal row among
            // them gives false. With no rows, InitIsDropShip is not called.
            if (orderItems.Count > 0)
            {
                var haveNormalItem = orderItems.Any(x => !x.IsDropShip);
                viewModel.InitIsDropShip(!haveNormalItem);
            }

            viewModel.CheckAbilityUpdateFields();
            viewModel.ResetCustomerPoRequirement();

            // A prefilled customer is applied only once the order is built, then cleared so a
            // later Init does not apply it again.
            if (viewModel.IsNewSaleOrder && viewModel.InitCustomerModel != null)
            {
                var savedCustomer = viewModel.InitCustomerModel;
                await viewModel.SetCustomer(savedCustomer);
                viewModel.InitCustomerModel = null;
                await viewModel.WarnIfPrefilledCustomerLockedAsync(savedCustomer);
            }

            // Popular items are likewise consumed once and then cleared.
            if (viewModel.IsNewSaleOrder && viewModel.InitPopularItems?.Count > 0)
            {
                await viewModel.AddFromLastSold(viewModel.InitPopularItems, true);
                viewModel.InitPopularItems = null;
            }

            // The second argument is true once the order status is no longer not-processed.
            if (viewModel.Model.ReceivePayment != null && !skipRefreshPayment)
            {
                viewModel.PaymentPanel.PaymentViewModel.SetModel(viewModel.Model.ReceivePayment, !viewModel.Model.Status.IsNotProcessed());
            }
            
            _ = viewModel.ItemAdditionInfo.Initialize();
            // Attachments are bound to this order's id as a SaleOrder source before loading
            // starts. Loading is not awaited.
            viewModel.AttachFilesList.StorageSourceType = StorageSourceType.SaleOrder;
            viewModel.AttachFilesList.SourceId = viewModel.Model.Id;

            _ = viewModel.AttachFilesList.Initialize();

            // Baseline for change tracking. The finally block clears IsChanged again after its own
            // recalculation and property notifications.
            viewModel.IsChanged = false;
            viewModel.InitialTotal = viewModel.Total;

            var customDictionaries = new List<CustomDictionaryOrderSelectorViewModelViewModel>();
            // A null list is replaced by an empty one, so the loop runs safely and the model is
            // left holding a non-null list.
            viewModel.Model.CustomDictionaries ??= new List<CustomDictionaryOrderValueModel>();

            foreach (var customDictionaryModel in viewModel.Model.CustomDictionaries)
            {
                // Each stored dictionary value gets its own selector resolved from the container.
                // Each selector is suppressed, and its Initialize is started without awaiting.
                var dictionaryOrderSelectorVm = DependencyLocatorBase.DependencyContainer
                    .Resolve<CustomDictionaryOrderSelectorViewModelViewModel>();

                AddSuppressedViewModel(dictionaryOrderSelectorVm);

                dictionaryOrderSelectorVm.Model = customDictionaryModel;
                dictionaryOrderSelectorVm.ParentViewModel = viewModel;

                _ = dictionaryOrderSelectorVm.Initialize();

                customDictionaries.Add(dictionaryOrderSelectorVm);
            }

            viewModel.CustomDictionaries = new ObservableCollection<ICustomDictionaryOrderSelectorViewModel>(customDictionaries);

            var customFields = new List<CustomFieldOrderSelectorViewModelViewModel>();
            // Custom fields follow the same pattern as custom dictionaries: a null list becomes
            // empty, and each value gets a suppressed selector whose Initialize is not awaited.
            viewModel.Model.CustomFields ??= new List<CustomFieldValueModel>();

            foreach (var customFieldModel in viewModel.Model.CustomFields)
            {
                var customFieldOrderSelectorVm = DependencyLocatorBase.DependencyContainer
                                                                      .Resolve<CustomFieldOrderSelectorViewModelViewModel>();
                AddSuppressedViewModel(customFieldOrderSelectorVm);

                customFieldOrderSelectorVm.Model = customFieldModel;
                customFieldOrderSelectorVm.ParentViewModel = viewModel;

                _ = customFieldOrderSelectorVm.Initialize();

                customFields.Add(customFieldOrderSelectorVm);
            }
            
            viewModel.DoNotPreFillDefaultShippingAddress = settings.DoNotPreFillDefaultShippingAddress;
            viewModel.CustomFields = new ObservableCollection<ICustomFieldOrderSelectorViewModel>(customFields);

            await viewModel.LoadEcommerceChannels();

            // Channel-specific custom fields are reloaded only for new orders with a channel, and
            // only after the channels have loaded.
            if (viewModel.IsNewSaleOrder && viewModel.ECommerceChannelId.HasValue)
            {
                await viewModel.ReloadCustomFieldsForChannel();
            }

            viewModel.FormattedShippingAddress =
                AddressHelper.FormatOrderAddressEx(viewModel.OrderShippingAddress, viewModel.HideCustomerNameOnShipToAddress);
            viewModel.BillingAddress = AddressHelper.FormatOrderAddress(viewModel.OrderBillingAddress);

            viewModel.UpdateSaleOrderItemStatuses();

            viewModel.TransactionPanel.OrderInfo.FreightIsRequired = settings.FreightItemRequiredOnEachSaleOrder;
            viewModel.AskAboutAutoSaveBeforeEmailAndPrintSalesOrder = settings.AskAboutAutoSaveBeforeEmailAndPrintSalesOrder;
            viewModel.ShowTax = settings.SupportTax || viewModel.TaxItem != null;
            _ = _syncEntityManager.LoadStatus(viewModel);

            // Rows whose model carries a stored TotalAmount get it copied back onto the row,
            // followed by notification and validation for that property. Rows with a null stored
            // total keep the value their view model already has.
            var itemsWithTotalAmount = viewModel.OrderItems
                                 .Where(x => x.Model.TotalAmount != null)
                                 .ToList();

            foreach (var item in itemsWithTotalAmount)
            {
                item.TotalAmount = item.Model.TotalAmount;

                item.RaisePropertyChanged(() => item.TotalAmount);
                item.Validate(() => item.TotalAmount);
            }

            viewModel.CheckItemsHasDiscount();

            viewModel.ColumnSelector.Refresh();

            // Quotes skip serial number loading. For other order types, loading is not awaited.
            if (viewModel.SaleOrderType != SaleOrderType.SaleQuote)
            {
                _ = InitSerialNumbers(viewModel);
            }

            // Only Open orders check whether all ship orders are printed to decide whether editing
            // is blocked.
            if (viewModel.Model.Status == SaleOrderStatus.Open)
            {
                viewModel.CanNotEditOpenPrintedOrder = viewModel.CheckOnAllShipOrderPrinted(true);
            }

            // With HoldByDefaultOnSo on and the hold security role missing, un-holding is
            // disabled. With the setting on and the role present, or with the setting off, it is
            // enabled.
            if (settings.HoldByDefaultOnSo && !roles.Contains(UserRoles.SecuritySaleOrderHoldNewAndRecalledOrders))
            {
                viewModel.CanUnHoldOrder = false;
            }
            else
            {
                viewModel.CanUnHoldOrder = true;
            }

            viewModel.RaisePropertyChanged(() => viewModel.CanUnHoldOrder);
            
            viewModel.RememberSavedTermBasis();
            _ = viewModel.InitPaymentTermOrders();
            await viewModel.LoadContractLockState();

            return true;
        }
        catch (Exception ex)
        {
            // Failures are logged. They are rethrown only when the view model already reports
            // being initialized, which the assignment near the start of the method normally rules
            // out.
            _logger.Logger.Error(ex);

            if (viewModel?.IsInitialized ?? false)
            {
                throw;
            }
        }
        finally
        {
            ReleaseSuppressedViewModels(viewModel);
            viewModel.CalculateTotalAmount();
            viewModel.RaisePropertiesChanged();
            viewModel.IsChanged = false;
            viewModel.IsInitialized = true;
            viewModel.SuppressCustomerPoRequirementValidation(false);
        }

        // Reached only after a swallowed exception, and returns the same value as success.
        return true;
    }

    /// <summary>
    /// Loads serial numbers one row at a time for each non-empty row, using the row model's Id,
    /// which must have a value. Results are added as tags created as not-for-save.
    /// </summary>
    private async Task InitSerialNumbers(SaleOrderViewModel viewModel)
    {
        foreach (var orderItem in viewModel.OrderItems.Where(x => x.IsEmptyItem == false))
        {
            var serialNumbers = await viewModel.SerialNumbers.Value(orderItem.Model.Id.Value);
            orderItem.Tags.AddRange(serialNumbers.Select(Tags.CreateNotForSave));
        }
    }

    /// <summary>
    /// Does nothing without an id. Only projects with a non-empty Status are kept.
    /// </summary>
    private async Task InitProject(SaleOrderViewModel viewModel, long? id)
    {
        if (id == null)
        {
            return;
        }

        var items = await _projectService.LoadByOrderAsync(id.Value, BusinessObjectType.SaleOrder);
        viewModel.Projects = items
                             .Select(x => x.Project)
                             .Where(x => !string.IsNullOrEmpty(x.Status))
                             .ToList();
    }

    /// <summary>
    /// Starts payment view initialization without awaiting it, and always returns true.
    /// </summary>
    public bool InitPaymentPanel(SaleOrderViewModel viewModel)
    {
        _ = viewModel.PaymentPanel.PaymentViewModel.Initialize();

        return true;
    }

    /// <summary>
    /// Returns false when there is no id. With item ids, matching rows are updated in place, and
    /// loaded items without a matching row are skipped rather than added. With null or empty ids,
    /// the whole item list is rebuilt by the init command. Totals and the case count are
    /// recalculated in both cases.
    /// </summary>
    public async Task<bool> RefreshSoItems(SaleOrderViewModel viewModel, long? id, IList<long> itemIds)
    {
        if (id == null)
        {
            return false;
        }

        var items = await _saleOrderItemService.LoadItems((long)id, itemIds);
        if (itemIds is { Count: > 0 })
        {
            foreach (var item in items)
            {
                var soItem = viewModel.OrderItems.FirstOrDefault(x => x.Model.Id == item.Id);

                if (soItem == null)
                {
                    continue;
                }

                soItem.Model = item;
                soItem.Map(item);
            }
        }
        else
        {
            await _initSaleOrderItemsCommand.ExecuteAsync(new InitSaleOrderItemsCommandModel
            {
                SaleOrder = viewModel,
                SaleOrderItems = items
            });
        }

        // Group amounts are refreshed only when at least one loaded line belongs to a group.
        if (items.Any(x => x.GroupId.HasValue))
        {
            UpdateGroupAmounts(viewModel);
        }

        SaleOrderTotalDataModel data = _saleOrderCalculateManager.CalculateData(
            viewModel.OrderItems,
            viewModel.Expenses,
            viewModel.Model?.ExcludedReturnLineIds);

        viewModel.LastSumNumberOfCases = data.NumOfCases;
        viewModel.CalculateTotalAmount();
        viewModel.RaisePropertyChanged(() => viewModel.HasInvoicedQty, false, true);

        viewModel.RaisePropertyChanged(() => viewModel.HasLinkedDocuments, false, true); 
        return true;
    }

    /// <summary>
    /// Returns null for orders that were new at Init. Otherwise it first overwrites
    /// Model.OrderItems with models built from the current rows, so the comparison against the
    /// load-time snapshot uses the edited lines.
    /// </summary>
    public string GetDifferences(CompanySettingsDto settings)
    {
        if (_wasNew)
        {
            return null;
        }

        var viewModel = GetViewModel();
        viewModel.Model.OrderItems = _saleOrderUtilsManager.GetItemModels();

        return _saleOrderComparer.CalculateDifferences(_initialModel, viewModel.Model, settings);
    }

    /// <summary>
    /// The current payment model is captured before reloading, so that once the view model is
    /// initialized and skipNewPayment is false, its parts can be added back on top of the freshly
    /// loaded payment.
    /// </summary>
    public async Task ReloadPayment(bool skipNewPayment)
    {
        var viewModel = GetViewModel();

        var oldPaymentModel = viewModel.PaymentPanel.PaymentViewModel.GetModel();
        
        var newPayment = await _paymentService.LoadPaymentsBySaleOrder(viewModel.Model.Id.Value);
        viewModel.Model.ReceivePayment = newPayment;
        viewModel.PaymentPanel.PaymentViewModel.SetModel(viewModel.Model.ReceivePayment, !viewModel.Model.Status.IsNotProcessed());

        if (viewModel.IsInitialized && !skipNewPayment)
        {
            viewModel.PaymentPanel.PaymentViewModel.AddPaymentParts(oldPaymentModel);
        }

        viewModel.RecalculatePaymentsOnPaymentTab();
        
        // Recomputed only while payments are blocked and the order is not a quote. Paid equals
        // Amount − PutOnBalance − Refund + CreditAmount + write-offs, with a null credit or
        // write-off list counted as 0. For example, 100 − 10 − 0 + 5 + 0 = 95: with Total 120,
        // payments are allowed again; with Total 95, they are not. No payment at all also allows
        // adding. The status rule from Init is then applied on top.
        if (!viewModel.CanAddPayment && viewModel.SaleOrderType != SaleOrderType.SaleQuote)
        {
            viewModel.Model.CanAddPayment = viewModel.Model.ReceivePayment == null
                                            || viewModel.Model.ReceivePayment.Amount - viewModel.Model.ReceivePayment.PutOnBalance - viewModel.Model.ReceivePayment.Refund + viewModel.Model.ReceivePayment.CreditAmount.GetValueOrDefault()
                                            + (viewModel.Model.ReceivePayment.WriteOffAmounts?.Sum(x => x.Amount) ?? 0M) < viewModel.Total;

            viewModel.CanAddPayment = viewModel.SalesOrderStatus.IsNotProcessed() || viewModel.SalesOrderStatus is SaleOrderStatus.Approved or SaleOrderStatus.Hold or SaleOrderStatus.OnHold or SaleOrderStatus.Open || viewModel.SalesOrderStatus.IsShipped()
                ? viewModel.Model.CanAddPayment
                : false;
        }
    }

    /// <summary>
    /// Base-class override that clears the suppress flag on each order row and expense of the given
    /// view model.
    /// </summary>
    protected override void ReleaseSuppressedViewModelsInternal(SaleOrderViewModel vm)
    {
        foreach (var orderItem in vm.OrderItems)
        {
            orderItem.ChangeSuppressProperty(false);
        }

        foreach (var expense in vm.Expenses)
        {
            expense.ChangeSuppressProperty(false);
        }
    }

    /// <summary>
    /// A negative index means the previous selection was not found, so nothing is restored. Checked
    /// indexes are reapplied only when the selected index is valid.
    /// </summary>
    private void RestoreSelectedItems(SaleOrderViewModel viewModel, int selectedItem, IList<int> checkedItemsIndexes)
    {
        if (selectedItem < 0)
        {
            return;
        }

        viewModel.SelectedOrderItem = viewModel.OrderItems[selectedItem];

        if (checkedItemsIndexes is { Count: > 0 })
        {
            foreach (int item in checkedItemsIndexes)
            {
                viewModel.OrderItems[item].Selected = true;
            }
        }
    }

    /// <summary>
    /// Without a SaleOrderModel from Clone, the previous snapshot is left unchanged. The item list
    /// is rebuilt from per-item copies into a new list, so later adds and removals on the live list
    /// do not change the snapshot.
    /// </summary>
    private void CloneInitialModel()
    {
        var viewModel = GetViewModel();

        _initialModel = viewModel.Model.Clone() as SaleOrderModel;

        if (_initialModel == null)
        {
            return;
        }

        _initialModel.OrderItems = viewModel.Model.OrderItems.Select(x => x.Copy()).ToList();
    }

    /// <summary>
    /// Group headers recompute their header and footer amounts first. A footer is then marked
    /// discounted only when its group has items and every item has the discount applied to the
    /// group; the Any check stops an empty group from passing the All test. The footer takes its
    /// rate from the first item.
    /// </summary>
    private void UpdateGroupAmounts(SaleOrderViewModel viewModel)
    {
        foreach (var groupHeader in viewModel.OrderItems.Where(x => x is SaleOrderGroupItemViewModel))
        {
            ((SaleOrderGroupItemViewModel)groupHeader).UpdateFooterAndHeaderAmount();
        }

        var footers = viewModel.OrderItems.Where(x => x is SaleOrderGroupItemFooterViewModel);

        foreach (var footer in footers.Cast<SaleOrderGroupItemFooterViewModel>())
        {
            if (footer.HeaderItem.GroupItems.Any() && footer.HeaderItem.GroupItems.All(x => x.DiscountAppliedToGroup))
            {
                footer.IsDiscountApplied = true;
                footer.DiscountRate = footer.HeaderItem.GroupItems.First().DiscountRate;
                footer.InitGroupDiscount();
            }
        }
    }

    /// <summary>
    /// Event adapter: senders that are not a TransactionPanelViewModel are ignored, and the async
    /// refresh is started without awaiting.
    /// </summary>
    private void TransactionPanel_Initialized(object sender, EventArgs e)
    {
        if (sender is TransactionPanelViewModel transactionViewModel)
        {
            _ = TransactionPanel_Initialized(transactionViewModel);
        }
    }

    /// <summary>
    /// Runs after the transaction panel initializes. It refreshes the panel data, then pushes the
    /// quoting status, order number and payment term settings. Customer hold info is loaded only
    /// when summary info exists. Finally it recalculates payments and raises customer change
    /// handling.
    /// </summary>
    private async Task TransactionPanel_Initialized(TransactionPanelViewModel transactionViewModel)
    {
        var viewModel = transactionViewModel.ParentViewModel as SaleOrderViewModel;

        if (viewModel == null)
        {
            return;
        }

        await viewModel.TransactionPanel.RefreshDataAsync(true);
        transactionViewModel.OrderInfo.SaleOrderQuotingStatus = viewModel.QuotingStatus;
        transactionViewModel.OrderInfo.ItemName = viewModel.Model.Number;
        transactionViewModel.OrderInfo.InitOrderPaymentTermSettings(viewModel.Model.OrderPaymentTermSettings);

        if (viewModel.TransactionPanel?.CustomerSummaryInfo != null)
        {
            var customerHoldOn = await viewModel.GetCustomerHoldOn();
            viewModel.TransactionPanel.CustomerSummaryInfo.CustomerHoldOnInfo = customerHoldOn;
        }

        viewModel.RecalculatePaymentsOnPaymentTab();
        viewModel.OnCustomerChanged();
    }

    /// <summary>
    /// Custom columns go after the column named in the sale order form builder settings. When that
    /// name is null or empty, the view model's area dictionary name is used instead.
    /// </summary>
    private void InitCustomColumns(SaleOrderViewModel viewModel)
    {
        var formBuilderSettings = _formBuilderSettingsManager.FormBuilderSettingsViewModel;

        var putFieldAfterColumnName = (formBuilderSettings?.SaleOrder as IFormBuilderGroupParentViewModel)?.GetPutCustomFieldAfterColumnName();

        var viewModelAreaName = string.IsNullOrEmpty(putFieldAfterColumnName)
            ? viewModel.AreaDictionaryName
            : putFieldAfterColumnName;

        CustomOrderDataManager.MapCustomOrderDataToViewModel<SaleOrderModel, SaleOrderItemModel>(
            viewModel,
            viewModel.OrderItems,
            viewModelAreaName);
    }
}
