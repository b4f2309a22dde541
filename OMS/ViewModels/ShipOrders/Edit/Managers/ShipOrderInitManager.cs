/*
 * Builds the ship order edit view model from server data. Init fetches the order and company
 * settings, copies setting and user role flags onto the view model, and turns each order line into
 * a row view model, placing group sub-items right after their group header. It pads the item and
 * expense grids with blank rows, then sets up filtered collection views, the transaction panel,
 * attachments, custom dictionaries and custom fields. Several child initializations are started
 * without being awaited, so they can finish after Init returns. The view model is registered as
 * suppressed at the start and released in the finally block, so the release runs on both success
 * and failure.
 */
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.ShipOrders;
using OMS.Helpers.AttachFiles;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Workspace.Project;
using OMS.Reports.Client;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Reports;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FormBuilder;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Primitives.Scalar;
using OMS.Shared.Common.Primitives.Scalar.SerialNumbers;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Dictionary.CustomDictionary;
using OMS.ViewModels.Dictionary.CustomField;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.UnitOfMeasure;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Data;

namespace OMS.ViewModels.ShipOrders.Edit.Managers;

/// <summary>
/// The services come in through the constructor and are shared by every Init call and the
/// transaction panel handler. The view model itself is passed in on each call.
/// </summary>
public class ShipOrderInitManager : BaseViewModelManager<ShipOrderViewModel>
{
    private readonly ShipOrderService _shipOrderService;
    private readonly CustomerService _customerService;
    private readonly AddressManager _addressManager;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly SecurityManager _securityManager;
    private readonly ProjectService _projectService;
    /// <summary>
    /// Used only in the catch block of Init, to log the swallowed or rethrown exception.
    /// </summary>
    private readonly LoggerFactory _logger;

    public ShipOrderInitManager(ShipOrderService shipOrderService, LoggerFactory logger, CustomerService customerService,
        AddressManager addressManager, CompanySettingsProvider companySettingsProvider, SecurityManager securityManager, ProjectService projectService)
    {
        _logger = logger;
        _shipOrderService = shipOrderService;
        _customerService = customerService;
        _addressManager = addressManager;
        _companySettingsProvider = companySettingsProvider;
        _securityManager = securityManager;
        _projectService = projectService;
    }

    /// <summary>
    /// Returns true on success and false when an exception is swallowed, so callers can tell a
    /// failed load from a good one. An exception is rethrown only when the view model already
    /// reports IsInitialized. The id is read with id.Value, so a null id throws at once.
    /// </summary>
    public async Task<bool> Init(ShipOrderViewModel viewModel, long? id)
    {
        try
        {
            // Both registrations happen before the first await. ReleaseSuppressedViewModels in the
            // finally block undoes the suppression on every exit path, including when id.Value
            // throws.
            SetViewModel(viewModel);
            AddSuppressedViewModel(viewModel);
            // The order and the company settings are awaited one after the other, and both must
            // arrive before any view model property is set.
            var result = await _shipOrderService.Get(id.Value);
            var settings = await _companySettingsProvider.Get();

            viewModel.AddressValidationSettingsRule = settings.SaleOrderShipToSettings;
            viewModel.ContactCardRequiredOnAddressPopup = settings.ContactCardRequiredOnSaleOrderAddressPopup;
            viewModel.UseCases = settings.CustomerUseCases;
            viewModel.UseFreight = settings.EnableShipOrderFreightPanel;
            viewModel.EnableCasesForShipOrder = settings.EnableCasesForShipOrder;
            viewModel.HideCasesLabelsOnShipOrder = settings.HideCasesLabelsOnShipOrder;
            viewModel.ShowServiceItemOnPackingSlipPdfAndFreight = settings.ShowServiceItemOnPackingSlipPdfAndFreight;
            // The setting says whether the code is required, so it is inverted here. A required
            // SCAC code means validation is not disabled.
            viewModel.IsDisableScacCodeValidation = !settings.ShipOrderScacCodeIsRequired;
            viewModel.AutomaticallyRoundUpQty = settings.AutomaticallyRoundUpQty;
            // The role list is read once for these two flags. CanShipAndReceive further down reads
            // CurrentUser.Roles again.
            IList<UserRoles> roles = _securityManager.CurrentUser.Roles;
            viewModel.CanEditUnitPerCaseOnShipOrder = roles.Contains(UserRoles.CanEditUnitPerCaseOnShipOrders);
            viewModel.CanIncreaseMoreThanOrderQty = roles.Contains(UserRoles.IncreaseMoreThanOrderQty);
            // The address check runs on the fetched order before it becomes viewModel.Model, so
            // any change it makes to the order is already present when Model is assigned.
            await _addressManager.CheckShipOrderAddress(result.OrderShippingAddress, result);

            viewModel.Model = result;
            // If the order Number is null, empty or whitespace, the title falls back to the
            // display name of the ShipOrder business object type. Otherwise it is the number, for
            // example "SO-1001".
            string title = string.IsNullOrWhiteSpace(result.Number) ? BusinessObjectType.ShipOrder.GetEnumName() : result.Number;

            viewModel.ChangeTitle(title);
            var projects = await _projectService.LoadByOrderAsync(id.Value, BusinessObjectType.ShipOrder);
            // Projects with a null or empty Status are dropped.
            viewModel.Projects = projects.Select(x => x.Project).Where(x => !string.IsNullOrEmpty(x.Status)).ToList();
            viewModel.Notes = viewModel.Model.TryInitOrderNotes(BusinessObjectType.ShipOrder, string.Empty);
            // IsView must be set before the line loop, because the loop reads it to decide
            // NotNeedTrackAvailability for every row.
            viewModel.IsView = viewModel.Model.Bucket == ShipOrderBucket.Completed ||
                               viewModel.Model.Bucket == ShipOrderBucket.Transferred;

            var items = new List<ShipOrderItemViewModel>();
            var shipOrderItemPallets = new Dictionary<long, IList<PalletItemShipmentModel>>();
            // When the order is Reopened, every line is loaded. Otherwise Fulfilled lines are left
            // out, so the Fulfilled checks inside the loop can only match on a reopened order.
            foreach (var orderItem in viewModel.Model.ShipOrderItems.Where(x => viewModel.Model.ShipOrderStatus == ShipOrderStatus.Reopened || x.Status != ShipOrderItemStatus.Fulfilled))
            {
                // Lines of the Group item type are group headers. A header may already have been added
                // out of order by one of its sub-items, so that case is skipped below to avoid a
                // duplicate row.
                if (orderItem.ItemType == ItemType.Group)
                {
                    var sequelEntryHeaderVm = items.FirstOrDefault(x => x.Id == orderItem.Id);

                    if (sequelEntryHeaderVm != null)
                    {
                        continue;
                    }

                    var groupHeaderViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderGroupItemViewModel>();
                    groupHeaderViewModel.ParentViewModel = viewModel;
                    groupHeaderViewModel.NotNeedTrackAvailability = true;
                    await groupHeaderViewModel.Initialize();
                    groupHeaderViewModel.Model = orderItem;
                    items.Add(groupHeaderViewModel);
                }
                else
                {
                    // A non-group line with a GroupId belongs to a group and becomes a sub-item
                    // row. A line with no GroupId becomes a plain item row.
                    if (orderItem.GroupId != null)
                    {
                        var subItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderGroupSubItemViewModel>();
                        subItemViewModel.ParentViewModel = viewModel;
                        subItemViewModel.Model = orderItem;

                        // Availability tracking is switched off when any one of these holds: the
                        // order is view-only or on hold, the line is fulfilled, or the line needs
                        // no quantity tracking or may go negative.
                        if (viewModel.IsView
                            || orderItem.Status == ShipOrderItemStatus.Fulfilled
                            || viewModel.IsOnHold
                            || orderItem.NotNeedTrackQty
                            || orderItem.CanGoToNegative)
                        {
                            subItemViewModel.NotNeedTrackAvailability = true;
                        }

                        // Lines tied to a transfer order take Available as their shipping
                        // quantity, with null read as 0, and never add InStock.
                        if (orderItem.TransferOrderItemId != null)
                        {
                            subItemViewModel.ShippingAvailable = subItemViewModel.Available.GetValueOrDefault();
                        }
                        else
                        {
                            if (orderItem.Status == ShipOrderItemStatus.NotInStock)
                            {
                                // For a NotInStock line, positive stock is added on top of
                                // Available. For example, Available null and InStock 4 give 4,
                                // while Available 2 and InStock -1 give 2.
                                subItemViewModel.ShippingAvailable = subItemViewModel.Available.GetValueOrDefault();
                                if (subItemViewModel.Item.InStock > 0)
                                {
                                    subItemViewModel.ShippingAvailable += subItemViewModel.Item.InStock;
                                }

                                // With negative inventory allowed, the flag is also written into
                                // the line model through CanGoToNegative, not only onto the row
                                // view model.
                                if (settings.SupportNegativeInventory)
                                {
                                    subItemViewModel.NotNeedTrackAvailability = true;
                                    subItemViewModel.Model.CanGoToNegative = true;
                                }
                            }
                            else
                            {
                                subItemViewModel.ShippingAvailable = subItemViewModel.Available.GetValueOrDefault();
                            }
                        }

                        await subItemViewModel.Initialize();

                        // The sub-item is inserted after the last sub-item already placed in its
                        // group, or after its header when it is the first. With rows [H, S1] for
                        // group H, the next sub-item goes to index 2. If the rows hold only [H],
                        // it goes to index 1.
                        int itemIndex = 0;
                        var lastOrDefault = items.LastOrDefault(x =>
                            x is ShipOrderGroupSubItemViewModel && ((ShipOrderGroupSubItemViewModel)x).Model.GroupId == orderItem.GroupId);
                        if (lastOrDefault != null)
                        {
                            itemIndex = items.IndexOf(lastOrDefault);
                        }
                        else
                        {
                            var headerVm = items.FirstOrDefault(x => x is ShipOrderGroupItemViewModel && ((ShipOrderGroupItemViewModel)x).Model.Id == orderItem.GroupId);
                            // The header has not been reached yet in the loop, so it is built from
                            // the full item list and added early. First throws if no line has that
                            // id. As on the main path, this header gets
                            // NotNeedTrackAvailability.
                            if (headerVm == null)
                            {
                                var group = viewModel.Model.ShipOrderItems.First(x => x.Id == orderItem.GroupId);
                                headerVm = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderGroupItemViewModel>();
                                headerVm.ParentViewModel = viewModel;
                                headerVm.NotNeedTrackAvailability = true;
                                await headerVm.Initialize();
                                headerVm.Model = group;
                                items.Add(headerVm);
                            }

                            itemIndex = items.IndexOf(headerVm);
                        }

                        // Cases are computed from the quantity only for a cased unit of measure
                        // that has no CasePack value yet.
                        if (subItemViewModel.IsCasedUom)
                        {
                            if (!subItemViewModel.CasePack.HasValue)
                            {
                                subItemViewModel.CalculateCasesByQty();
                            }
                        }

                        // The pre-increment places the row just after the found row, not in its
                        // place.
                        items.Insert(++itemIndex, subItemViewModel);
                    }
                    else
                    {
                        var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderItemViewModel>();
                        itemViewModel.ParentViewModel = viewModel;
                        itemViewModel.Model = orderItem;

                        if (viewModel.IsView
                            || orderItem.Status == ShipOrderItemStatus.Fulfilled
                            || viewModel.IsOnHold
                            || orderItem.NotNeedTrackQty
                            || orderItem.CanGoToNegative)
                        {
                            itemViewModel.NotNeedTrackAvailability = true;
                        }

                        if (orderItem.Status == ShipOrderItemStatus.NotInStock)
                        {
                            itemViewModel.ShippingAvailable = itemViewModel.Available.GetValueOrDefault();
                            if (itemViewModel.Item.InStock > 0)
                            {
                                itemViewModel.ShippingAvailable += itemViewModel.Item.InStock;
                            }

                            if (settings.SupportNegativeInventory)
                            {
                                itemViewModel.NotNeedTrackAvailability = true;
                                itemViewModel.Model.CanGoToNegative = true;
                            }
                        }
                        else
                        {
                            itemViewModel.ShippingAvailable = itemViewModel.Available.GetValueOrDefault();
                        }

                        await itemViewModel.Initialize();

                        // SingleOrDefault returns null when no inventory entry matches the item.
                        // It throws when two entries share that id, which lands in the catch
                        // block.
                        itemViewModel.ItemInventoryInfo = viewModel.Model.ItemsInventoryInfo.SingleOrDefault(x => x.Id == orderItem.ItemId);
                        itemViewModel.IsEmptyItem = false;

                        if (itemViewModel.IsCasedUom)
                        {
                            if (!itemViewModel.CasePack.HasValue)
                            {
                                itemViewModel.CalculateCasesByQty();
                            }
                        }

                        items.Add(itemViewModel);
                    }
                }

                // A line with null Pallets gets an empty list. Each pallet Id and the line Id are
                // read with .Value, so a null id throws.
                var list = orderItem.Pallets?.Select(x => new PalletItemShipmentModel(x.Id.Value, x.Qty)).ToList();
                var shipOrderItemPallet = list ?? new List<PalletItemShipmentModel>();
                // Dictionary.Add throws on a repeated line id. A group header that was skipped by
                // the continue above gets no entry here.
                shipOrderItemPallets.Add(orderItem.Id.Value, shipOrderItemPallet);
            }

            viewModel.PalletShipmentModel = new PalletShipmentModel(shipOrderItemPallets);

            // The form builder setting decides which column custom fields follow. When that
            // setting is missing or empty, AreaDictionaryName is used.
            var customFieldPlaceAfterColumn = (viewModel.IFormBuilderSettingsManager.FormBuilderSettingsViewModel?.ShipOrder as IFormBuilderGroupParentViewModel)?.GetPutCustomFieldAfterColumnName();
            if (string.IsNullOrEmpty(customFieldPlaceAfterColumn))
            {
                customFieldPlaceAfterColumn = viewModel.AreaDictionaryName;
            }

            // Mapping runs on the real rows only, before the blank padding rows are added.
            CustomOrderDataManager.MapCustomOrderDataToViewModel<ShipOrderModel, ShipOrderItemModel>(viewModel, items, customFieldPlaceAfterColumn);

            // Blank rows are added until the grid holds 31 rows. For example, 5 real rows get 26
            // blanks, while 31 or more real rows get none.
            int j = items.Count;
            while (j <= 30)
            {
                var emptyItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderItemViewModel>();
                emptyItemViewModel.ParentViewModel = viewModel;
                emptyItemViewModel.IsEmptyItem = true;
                await emptyItemViewModel.Initialize();
                items.Add(emptyItemViewModel);
                j++;
            }

            viewModel.ShipOrderItems = new ObservableRangeCollection<ShipOrderItemViewModel>(items);
            // With no real lines, the first row and so the selection is a blank padding row.
            viewModel.SelectedShipOrderItem = viewModel.ShipOrderItems.FirstOrDefault();
            viewModel.OrderItemsView = CollectionViewSource.GetDefaultView(viewModel.ShipOrderItems);
            // The filter goes on the default view of the new collection, so it has to be set after
            // ShipOrderItems is replaced.
            viewModel.OrderItemsView.Filter = viewModel.FilterItems;

            var expenses = new List<ShipOrderExpenseItemViewModel>();
            // Expense rows follow the same tracking, shipping quantity and case rules as plain
            // item rows, but they are not group-aware.
            foreach (var expense in viewModel.Model.Expenses)
            {
                var expenseItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderExpenseItemViewModel>();
                expenseItemViewModel.ParentViewModel = viewModel;
                expenseItemViewModel.Model = expense;

                if (viewModel.IsView
                    || expense.Status == ShipOrderItemStatus.Fulfilled
                    || viewModel.IsOnHold
                    || expense.NotNeedTrackQty
                    || expense.CanGoToNegative)
                {
                    expenseItemViewModel.NotNeedTrackAvailability = true;
                }

                if (expense.Status == ShipOrderItemStatus.NotInStock)
                {
                    expenseItemViewModel.ShippingAvailable = expenseItemViewModel.Available.GetValueOrDefault();
                    if (expenseItemViewModel.Item.InStock > 0)
                    {
                        expenseItemViewModel.ShippingAvailable += expenseItemViewModel.Item.InStock;
                    }

                    if (settings.SupportNegativeInventory)
                    {
                        expenseItemViewModel.NotNeedTrackAvailability = true;
                        expenseItemViewModel.Model.CanGoToNegative = true;
                    }
                }
                else
                {
                    expenseItemViewModel.ShippingAvailable = expenseItemViewModel.Available.GetValueOrDefault();
                }

                // Initialize is started but not awaited, unlike item rows. The assignments below
                // can run before it completes, and its exceptions do not reach the catch block.
                _ = expenseItemViewModel.Initialize();
                expenseItemViewModel.ItemInventoryInfo = viewModel.Model.ItemsInventoryInfo.SingleOrDefault(x => x.Id == expense.ItemId);
                expenseItemViewModel.IsEmptyItem = false;

                if (expenseItemViewModel.IsCasedUom)
                {
                    if (!expenseItemViewModel.CasePack.HasValue)
                    {
                        expenseItemViewModel.CalculateCasesByQty();
                    }
                }

                expenses.Add(expenseItemViewModel);
            }

            // The same 31-row padding applies to expenses. For example, 3 expenses get 28 blank
            // rows.
            for (int k = expenses.Count; k <= 30; k++)
            {
                var emptyExpenseItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderExpenseItemViewModel>();
                emptyExpenseItemViewModel.ParentViewModel = viewModel;
                emptyExpenseItemViewModel.IsEmptyItem = true;
                _ = emptyExpenseItemViewModel.Initialize();
                expenses.Add(emptyExpenseItemViewModel);
            }

            viewModel.Expenses = new ObservableRangeCollection<ShipOrderExpenseItemViewModel>(expenses);
            viewModel.SelectedExpense = viewModel.Expenses.FirstOrDefault();
            viewModel.ExpensesView = CollectionViewSource.GetDefaultView(viewModel.Expenses);
            viewModel.ExpensesView.Filter = viewModel.FilterExpenses;

            // Counts are updated only after both the item and the expense collections are in
            // place.
            viewModel.UpdateCounts();

            viewModel.ItemsRadioButtonIsChecked = true;

            // Every group header row gets ChangeItemsVisibility(false) after its rows are in the
            // collection and the filtered view exists.
            foreach (ShipOrderItemViewModel groupItem in items.Where(x => x is ShipOrderGroupItemViewModel))
            {
                ((ShipOrderGroupItemViewModel)groupItem).ChangeItemsVisibility(false);
            }

            viewModel.TransactionPanel = DependencyLocatorBase.DependencyContainer.Resolve<TransactionPanelViewModel>();
            viewModel.TransactionPanel.ParentViewModel = viewModel;
            viewModel.TransactionPanel.PageType = PageType.ShipOrder;
            // The handler is attached before Initialize is started so that it can receive the
            // Initialized event raised from that call.
            viewModel.TransactionPanel.Initialized.Add(TransactionPanel_Initialized);
            _ = viewModel.TransactionPanel.Initialize();

            // Delivery totals are started without awaiting. Packaging is awaited before packing
            // info is built.
            _ = viewModel.InitDeliveryTotals();
            await viewModel.CheckPackaging();
            viewModel.InitPackingInfo();

            viewModel.AttachFilesList.LinkedSources = AttachmentLinkedSourceHelper.ForShipOrder(viewModel.Model);
            viewModel.AttachFilesList.StorageSourceType = StorageSourceType.ShipOrder;
            // SourceId receives the nullable id as passed in. It was already proven non-null by
            // id.Value above.
            viewModel.AttachFilesList.SourceId = id;

            _ = viewModel.AttachFilesList.Initialize();

            // Stays null when the order has no customer shipping address.
            viewModel.InternalShipToId = viewModel.Model.CustomerShippingAddress?.Id;

            // Загружаем и инициализируем CustomDictionaries
            List<CustomDictionaryOrderSelectorViewModelViewModel> customDictionaries = new List<CustomDictionaryOrderSelectorViewModelViewModel>();
            // Each selector is awaited in turn, so the selectors are built in the model's list
            // order.
            for (int i = 0; i < viewModel.Model.CustomDictionaries.Count; i++)
            {
                CustomDictionaryOrderValueModel customDictionaryOrderValueModel = viewModel.Model.CustomDictionaries[i];
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<CustomDictionaryOrderSelectorViewModelViewModel>();
                vm.Model = customDictionaryOrderValueModel;
                vm.ParentViewModel = viewModel;
                await vm.Initialize();
                customDictionaries.Add(vm);
            }

            viewModel.CustomDictionaries = new ObservableCollection<ICustomDictionaryOrderSelectorViewModel>(customDictionaries);

            // Загружаем и инициализируем CustomFields
            List<CustomFieldOrderSelectorViewModelViewModel> customFields = new List<CustomFieldOrderSelectorViewModelViewModel>();
            // As with dictionaries, each field selector finishes Initialize before the next one is
            // created.
            for (int i = 0; i < viewModel.Model.CustomFields.Count; i++)
            {
                CustomFieldValueModel customFieldModel = viewModel.Model.CustomFields[i];

                var vm = DependencyLocatorBase.DependencyContainer.Resolve<CustomFieldOrderSelectorViewModelViewModel>();
                vm.Model = customFieldModel;
                vm.ParentViewModel = viewModel;
                await vm.Initialize();
                customFields.Add(vm);
            }

            viewModel.CustomFields = new ObservableCollection<ICustomFieldOrderSelectorViewModel>(customFields);

            var viewModel1 = viewModel;
            // All three must hold: the order can be shipped, it is linked to a transfer order, and
            // the current user has the ShipAndReceiveShipOrder role.
            viewModel1.CanShipAndReceive =
                viewModel.CanShipShipOrder &&
                viewModel.Model.TransferOrderId != null &&
                _securityManager.CurrentUser.Roles.Contains(UserRoles.ShipAndReceiveShipOrder);

            if (viewModel.Model.WeightOverriden)
            {
                // When the weight is marked as overridden, the current TotalWeight value is copied
                // into the override property.
                viewModel.TotalWeightOverriden = viewModel.TotalWeight;
            }

            // Notifications are raised here for the loaded state. The finally block raises them
            // again after suppression is released.
            viewModel.RaisePropertiesChanged();

            viewModel.ShippingAddress = AddressHelper.FormatOrderAddressEx(
                viewModel.OrderShippingAddress,
                viewModel.HideCustomerNameOnShipToAddress, 
                false, false, false, false);

            // Without a billing address, the formatted text is null instead of an empty string.
            viewModel.FormattedBillingAddress = viewModel.Model.OrderBillingAddress == null
                ? null
                : AddressHelper.FormatOrderAddress(viewModel.Model.OrderBillingAddress);

            // Serial numbers load in the background. Any failure there is not caught by this
            // method, and Init can return true before the tags appear.
            _ = InitSerialNumbers(viewModel);
            viewModel.LoadPallets();

            return true;
        }
        catch (Exception e)
        {
            _logger.Logger.Error(e);

            if (viewModel?.IsInitialized == true)
            {
                throw;
            }
        }
        finally
        {
            // This runs on success, on a swallowed exception and on a rethrow alike.
            ReleaseSuppressedViewModels(viewModel);
            viewModel.RaisePropertiesChanged();
        }

        // Reached only after an exception was logged and not rethrown.
        return false;
    }

    /// <summary>
    /// Runs over ShipOrderItems as they stand when it is called, so it must start after the
    /// collection is replaced in Init.
    /// </summary>
    private async Task InitSerialNumbers(ShipOrderViewModel viewModel)
    {
        foreach (ShipOrderItemViewModel shipOrderItem in viewModel.ShipOrderItems.Where(x => !x.IsEmptyItem))
        {
            // Serial numbers are fetched per row by the line Id, one awaited call at a time. The
            // Tags collection is created on first use and the numbers are appended to it.
            IList<string> serialNumbers = await viewModel.SerialNumbers.Value(shipOrderItem.Model.Id.Value);
            (shipOrderItem.Tags ??= new ObservableCollection<TagModel>()).AddRange(serialNumbers.Select(Tags.CreateNotForSave));
        }
    }

    /// <summary>
    /// As an async void event handler, exceptions thrown after its first await cannot be observed
    /// by Init.
    /// </summary>
    private async void TransactionPanel_Initialized(object sender, EventArgs e)
    {
        var vm = sender as TransactionPanelViewModel;
        // Anything other than a transaction panel whose parent is a ship order view model is
        // ignored.
        if (vm?.ParentViewModel is not ShipOrderViewModel shipOrderViewModel)
        {
            return;
        }

        shipOrderViewModel.TransactionPanel.CanUseUserTasks = true;
        shipOrderViewModel.TransactionPanel.ParentId = shipOrderViewModel.Model.Id;
        shipOrderViewModel.TransactionPanel.OrderInfo.ItemName = shipOrderViewModel.Model.ShipOrderNumber;
        shipOrderViewModel.TransactionPanel.OrderInfo.DatePrinted = shipOrderViewModel.Model.DatePrinted;
        shipOrderViewModel.TransactionPanel.Customer = shipOrderViewModel.Model.Customer;
        await shipOrderViewModel.TransactionPanel.RefreshDataAsync(true);

        // The hold status is looked up only for orders linked to a sale order. CustomerId is then
        // read with .Value, which throws when it is null.
        if (shipOrderViewModel.Model.SaleOrderId.HasValue)
        {
            CustomerHoldOnInfoModel info = await _customerService.GetHoldOnStatusAsync(shipOrderViewModel.Model.CustomerId!.Value, shipOrderViewModel.Model.SaleOrderId.Value);

            // The panel and its summary are checked again after the await, and the hold info is
            // dropped when either is null.
            if (shipOrderViewModel.TransactionPanel?.CustomerSummaryInfo is not null)
            {
                shipOrderViewModel.TransactionPanel.CustomerSummaryInfo.CustomerHoldOnInfo = info;
            }
        }
    }
}
