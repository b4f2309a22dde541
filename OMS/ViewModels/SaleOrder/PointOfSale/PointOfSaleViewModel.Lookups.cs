/*
 * Backs the point-of-sale screen's lookups, dialogs and order actions. Each search method loads
 * one page of customers, warehouses, tax items, shipping addresses, sales reps, contact cards,
 * truck types or shipping methods into an observable collection. When the filter's Skip is zero
 * the collection is replaced; otherwise the page is appended. The dialog methods pass their inputs
 * through the shared ViewParams dictionary, so the entries must be written before the dialog
 * opens. They then read the dialog's output: a saved customer, a quick-added item, a new shipping
 * address or a contact card. Wait(true) and Wait(false) bracket the longer steps to show the busy
 * indicator.
 */
using OMS.Client.Data.Filters;
using OMS.Core.Base;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Base.Filter.Interfaces;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.ContactCards;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.SaleOrder;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.SaleOrder;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Utils;
using OMS.View;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Warehouse;
using OMS.ViewModels.Address.Models;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.Core.Managers;
using OMS.Models.Shared;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using OMS.ViewModels.Warehouse;
using ZXing;
using Color = System.Drawing.Color;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleViewModel
    : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel
{
    private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Set while a new contact card is checked on the server.
    /// </summary>
    private bool _wait;

    /// <summary>
    /// Used only when adding a phone contact card, to get the ISO2 country and dialling code from
    /// the phone search text.
    /// </summary>
    private readonly CountryIso2Provider _countryIso2Provider = new();

    /// <summary>
    /// Whether the phone search text holds a phone number (it has digits).
    /// </summary>
    private bool IsPhoneNumber => !string.IsNullOrWhiteSpace(CustomerPhoneNumberSearch) && CustomerPhoneNumberSearch.Any(char.IsDigit);

    /// <summary>
    /// Loads the order from the server; an order not saved yet is the one on screen.
    /// </summary>
    private Func<Task<SaleOrderModel>> _loadSaleOrderById => () => Id.HasValue ? _saleOrderService.Get(Id.Value) : Task.FromResult(Model);

    /// <summary>
    /// Identifies this open point-of-sale transaction while its order is not saved.
    /// </summary>
    public Guid TransactionGuid { get; } = Guid.NewGuid();

    /// <summary>
    /// Starts the given work (unless it has started) and waits for it with the busy indicator on.
    /// </summary>
    private async Task Execute(Task task)
    {
        // This is called outside the try, so the finally below can only switch off a busy state
        // that was actually switched on.
        Wait(true);
        try
        {
            // A task built with new Task is cold and is started here on the UI context's
            // scheduler. Its body can then touch ViewParams and open dialogs. A task that has
            // already started is only awaited.
            if (task.Status == TaskStatus.Created)
            {
                task.Start(TaskScheduler.FromCurrentSynchronizationContext());
            }

            await task;
        }
        finally
        {
            // Runs even when the awaited task faults, so the busy indicator is not left on.
            Wait(false);
        }
    }

    public void SetCreatePoRequest(bool value)
    {
        // Writes the backing field and raises the change notification itself, so bindings on
        // IsCreatePoRequest refresh.
        _isCreatePoRequest = value;
        RaisePropertyChanged(() => IsCreatePoRequest);
    }

    /// <summary>
    /// Only the first line whose short model has this id is marked as in process. A null id, or no
    /// matching line, changes nothing.
    /// </summary>
    public void SetDelivery(long? itemId)
    {
        if (itemId != null)
        {
            var orderItem = OrderItems.FirstOrDefault(x => x.ShortModel?.Id == itemId);
            if (orderItem != null)
                orderItem.ActionType = PointOfSaleProcessingActionType.InProcess;
        }
    }

    private async Task OpenCustomerEditDialog()
    {
        await OpenCustomerEditDialogInternal();
    }

    private bool CanOpenCustomerEditDialog()
    {
        // The edit dialog is offered only for a chosen customer that is not the anonymous one.
        return CurrentCustomer != null && !CurrentCustomer.IsAnonymous;
    }

    /// <summary>
    /// openOnNotesTab picks the Notes tab instead of the customer info tab. The selected customer
    /// is captured before the work starts, so the dialog uses the customer that was selected at the
    /// time of the call.
    /// </summary>
    private async Task OpenCustomerEditDialogInternal(bool openOnNotesTab = false)
    {
        var DialogControl = new DialogControl<object>(typeof(PosCustomerEditDialog));
        var item = SelectedCustomer;


        await Execute(new Task(async () =>
        {
            // A selected customer is reloaded in full from the server. With no id the model stays
            // null, and the else branch opens the dialog for a new customer.
            var customerModel = item?.Id != null ? await _customerService.LoadById(item.Id.Value) : null;

            // The dialog's view model reads the customer and the tab to open from the view parameters.
            ViewParams["Id"] = customerModel?.Id;
            ViewParams["SelectedTab"] = openOnNotesTab ? CustomerEditPosTabs.Notes : CustomerEditPosTabs.CustomerInfo;
            ViewParams["OpenOnNotesTab"] = openOnNotesTab;
            // The current line and its processing action go to the dialog as well. OrderId is set
            // only when a real line is selected, not the empty placeholder line.
            ViewParams["CurrentPointOfSale"] = new EditCustomerPosParametersModel
            {
                CurrentItemViewModel = SelectedOrderItem, UnitOfMeasureManager = _unitOfMeasureManager,
                OrderId = SelectedOrderItem is { IsEmptyItem: false } ? Model.Id : null,
                OrderItem = SelectedOrderItem,
                OrderProcess = SelectedOrderItem?.ActionType
            };

            ViewParams["TransactionGuid"] = TransactionGuid;

            DialogControl.DisableControlOnly = false;
            var resultSaveSuccessfully = false;
            var message = "";
            if (customerModel != null)
            {
                _logger.Debug("OpenCustomerEdit ShowDialog");

                // Besides a final result, the dialog can return a closing callback. The loop runs
                // that callback with a closing service. If the callback returns false, or calls
                // PreventDefaultClosing, the method stops. Otherwise the dialog is shown again
                // with the same customer, until it returns something other than a callback.
                var result = await DialogControl.ShowDialog<object>(customerModel, customerModel.Name);

                while (result is Func<IDialogClosingService, Task<bool>> func)
                {
                    var cancelClose = false;
                    var closingService = new DialogClosingService { PreventDefaultClosing = () => cancelClose = true };
                    if (!await func(closingService))
                    {
                        return;
                    }

                    if (cancelClose)
                    {
                        return;
                    }

                    result = await DialogControl.ShowDialog<object>(customerModel, customerModel.Name);
                }

                // Null means the dialog was closed without a result.
                if (result == null)
                {
                    return;
                }

                // The item summary tab closes the dialog with the items to add to the order.
                if (result is IList<ShortAddSaleOrderItemModel> popularItems)
                {
                    // The items are added on the dispatcher, one after another. Each item is
                    // selected, then its unit is applied, then its quantity. The call is not
                    // awaited, and returning here skips the save handling below.
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
                    {
                        foreach (var popularItem in popularItems)
                            await SetPopularItem(popularItem);
                    });
                    return;
                }

                // The dialog answers a save with the customer's id.
                resultSaveSuccessfully = result is true or long;
                message = Constants.MESSAGE_CUSTOMER_SAVE_SUCCESSFULLY;
            }
            else
            {
                _logger.Debug("OpenCustomerEdit ShowDialog");

                // customerModel is null in this branch, so the dialog opens with no model and no
                // title.
                var result = await DialogControl.ShowDialog<object>(null, customerModel?.Name);

                while (result is Func<IDialogClosingService, Task<bool>> func)
                {
                    var cancelClose = false;
                    var closingService = new DialogClosingService { PreventDefaultClosing = () => cancelClose = true };
                    if (!await func(closingService))
                    {
                        return;
                    }

                    if (cancelClose)
                    {
                        return;
                    }

                    result = await DialogControl.ShowDialog<object>(null, customerModel?.Name);
                }

                if (result == null)
                {
                    return;
                }

                // A true result or a long customer id both count as a save.
                resultSaveSuccessfully = result is true or long;
                if (resultSaveSuccessfully)
                {
                    message = Constants.MESSAGE_NEW_CUSTOMER_SAVED_SUCCESSFULLY;
                    try
                    {
                        // The new customer comes from the dialog's output. A new collection is
                        // built from the current customers with this one appended at the end. It
                        // replaces Customers on the dispatcher and is selected there. Any error
                        // here is only logged.
                        var responseResult =
                            DialogControl.GetOutputResult<CustomerShortDto>();

                        if (responseResult != null)
                        {
                            var allCustomers =
                                new ObservableRangeCollection<CustomerShortDto>(Customers) {
                                    (CustomerShortDto) responseResult
                                };

                            System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                            {
                                Customers = allCustomers;
                                SelectedCustomer = (CustomerShortDto) responseResult;
                            });
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.Error(e);
                    }
                }
            }
        }));
    }

    private async Task SetPopularItem(ShortAddSaleOrderItemModel popularItem)
    {
        // SelectItem runs first. The unit and the quantity are then applied to whichever line
        // SelectedOrderItem holds after it finishes.
        await SelectItem(popularItem.Item);
        await SelectedOrderItem.SetUnitOfMeasureInternal(popularItem.UnitOfMeasure);
        SelectedOrderItem.Ordered = popularItem.Ordered;
    }

    private void OpenCustomerEdit()
    {
        // Opens the customer in its own transaction view and does not wait for it. The id is null
        // when no customer is selected.
        _ = _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Customer, SelectedCustomer?.Id);
    }

    private void AddNewCustomer(string customerName)
    {
        // The quick-add window reads these entries, and the typed search text is used as the
        // starting name of the new customer.
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = customerName;
        ViewParams["InputParameter"] = true;
        ViewParams["OrderType"] = CompanyType.Customer;


        var result = _navigationExplorer.ShowQuickAddCustomerWindow();


        // Only a confirmed window that returns a customer with an id changes anything. The
        // customer is put at the top of the list and made current. SetCustomer is started without
        // awaiting it.
        if (result.Result == true)
        {
            var customer = result.GetOutputResult<CustomerShortDto>();

            if (customer?.Id == null)
            {
                return;
            }

            Customers.Insert(0, customer);
            _ = SetCustomer(customer, true);
        }
    }

    private async Task QuickAddItem(AddItemDialogModel value)
    {
        Wait(true);
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = value;

        // ShowQuickItemEdit blocks until the editor closes. Its output is an ItemDto only when an
        // item was created.
        var result = _navigationExplorer.ShowQuickItemEdit();

        if (result.GetOutputResult<ItemDto>() is { } item)
        {
            // The new item is reloaded as a selling item in the context of the current customer,
            // warehouse and allocation warehouse, along with the storage-location setting. A null
            // item id is sent as 0.
            var newItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
            {
                Ids = new List<long>
                {
                    item.Id ?? 0
                },
                UomType = UnitOfMeasureBusinessObjectType.Sku,
                CustomerId = SelectedCustomer?.Id,
                WarehouseId = Warehouse?.Id,
                AllocationWarehouseId = AllocationWarehouse?.Id,
                ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation
            });

            // The item goes to the top of the item list and is selected. The payment buttons are
            // then re-evaluated.
            Items.Insert(0, newItem);

            SelectedItem = newItem;
            RefreshCanAddPayment();
        }

        Wait(false);
    }

    private async Task QuickAddArchiveItem(ArchiveItemDto item)
    {
        Wait(true);
        // Works like QuickAddItem, except the editor is seeded with the archive item mapped into
        // new-item input instead of search text.
        ViewParams["ItemInputModel"] = _archiveItemToNewItemMapper.Map(item);


        var result = _navigationExplorer.ShowQuickItemEdit();

        if (result.GetOutputResult<ItemDto>() is { } newItem)
        {
            var sellingItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
            {
                Ids = new List<long>
                {
                    newItem.Id ?? 0
                },
                UomType = UnitOfMeasureBusinessObjectType.Sku,
                CustomerId = SelectedCustomer?.Id,
                WarehouseId = Warehouse?.Id,
                AllocationWarehouseId = AllocationWarehouse?.Id,
                ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation
            });

            Items.Insert(0, sellingItem);

            SelectedItem = sellingItem;
            RefreshCanAddPayment();
        }

        Wait(false);
    }

    /// <summary>
    /// Follows the same flow as QuickAddItem, seeded with the typed text. It returns true whether
    /// or not an item was created.
    /// </summary>
    private async Task<bool> AddNewItem(string value)
    {
        Wait(true);
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = value;

        var result = _navigationExplorer.ShowQuickItemEdit();

        if (result.GetOutputResult<ItemDto>() is { } item)
        {
            var newItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
            {
                Ids = new List<long>
                {
                    item.Id ?? 0
                },
                UomType = UnitOfMeasureBusinessObjectType.Sku,
                CustomerId = SelectedCustomer?.Id,
                WarehouseId = Warehouse?.Id,
                AllocationWarehouseId = AllocationWarehouse?.Id,
                ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation
            });

            Items.Insert(0, newItem);

            SelectedItem = newItem;
            RefreshCanAddPayment();
        }

        Wait(false);

        return true;
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter, showDisplayName: ShowCustomerDisplayName);

        // The first page (Skip 0) replaces the collection with a new instance. Later pages are
        // appended to the current one.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(result);
        }
        else
        {
            Customers.AddRange(result);
        }

        // False when the page came back empty.
        return result.Any();
    }

    private async Task SearchCustomersByPhone()
    {
        // Blank text does no search and only moves focus.
        if (string.IsNullOrWhiteSpace(CustomerPhoneNumberSearch))
        {
            ResetFocus(true);
            return;
        }

        // Only the digits are searched. For example, "(555) 123-4567" becomes "5551234567". At
        // most 10 matches are asked for.
        var numericPhoneNumber = OMS.Shared.Common.Helpers.StringHelper.NumericOnly(CustomerPhoneNumberSearch);

        var filter = new SearchFilterModel { Search = numericPhoneNumber, Skip = 0, Take = 10 };
        // Passed as searchByPhoneNumberOnly, so the digits are not matched against company name or
        // account code.
        var onlyCustomersWithPhoneNumber = true;


        var result = await _customerService.SearchCustomersByName(filter, searchByPhoneNumberOnly: onlyCustomersWithPhoneNumber,
            showDisplayName: ShowCustomerDisplayName);

        // Only an exact single match is selected directly. No match and several matches both open
        // the not-found dialog with the typed text.
        if (result.Count == 1)
        {
            var customer = result.First();
            SelectedCustomer = customer;
            ClearCustomerSearchQuery();

            ResetFocus(true);
        }
        else
        {
            var customerNotFoundMessage =
                string.Format(Resources.Dictionary.m_systemCouldNotFindCustomerByPhone, CustomerPhoneNumberSearch);

            ViewParams["InputParameter"] = CustomerPhoneNumberSearch;

            var DialogControl =
                new DialogControl<object>(typeof(PosCustomerNotFoundDialog));

            var dialogResult = await DialogControl.ShowDialog<object>(null, customerNotFoundMessage, null);

            // The not-found dialog returns a long id when a customer was created there. That
            // customer is loaded and selected. Any other result just moves focus.
            if (dialogResult is long newCustomerId)
            {
                var customer = await _customerService.LoadById(newCustomerId);

                SelectedCustomer = customer;
                ClearCustomerSearchQuery();

                ResetFocus(true);
            }
            else
            {
                ResetFocus(false);
            }
        }
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        // Store-type warehouses are left out when ExcludeWarehouseTypeStores is set.
        var result = await _warehouseService.Search(filter.GetNameFilter(), ExcludeWarehouseTypeStores);

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(result);
        }
        else
        {
            Warehouses.AddRange(result);
        }

        return result.Any();
    }

    private async Task<bool> SearchAllocationWarehouses(SearchFilterModel filter)
    {
        // The allocation list passes false for the store exclusion, and uses its own flag for
        // sales-type warehouses.
        var result =
            await _warehouseService.Search(filter.GetNameFilter(), false, ExcludeSalesTypeInAllocationStores);

        if (filter.Skip == 0)
        {
            AllocationWarehouses = new ObservableRangeCollection<WarehouseDto>(result);
        }
        else
        {
            AllocationWarehouses.AddRange(result);
        }

        return result.Any();
    }

    private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter)
    {
        // Only active items of the Tax type are asked for, with the caller's search text, sort,
        // update range and paging.
        var taxItemFilter = new TaxItemFilter
        {
            Name = filter.Search,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            UpdatedFrom = filter.UpdatedFrom,
            UpdatedTo = filter.UpdatedTo,
            ActiveState = ActiveState.Active,
            TaxTypes = new List<TaxType> { TaxType.Tax },
            Skip = filter.Skip,
            Take = filter.Take
        };

        // With this setting on, only tax items of the current store are listed. With no warehouse
        // the id is null.
        if (ShowTaxItemOnlyFromStoreOnPos)
        {
            taxItemFilter.WarehouseId = Warehouse?.Id;
        }

        var result = await _taxItemsProvider.SearchTaxItemsByName(taxItemFilter);

        if (filter.Skip == 0)
        {
            TaxItems = new ObservableRangeCollection<TaxItemDto>(result);
        }
        else
        {
            TaxItems.AddRange(result);
        }

        // Returns true even for an empty page.
        return true;
    }

    private async Task<bool> AddNewCustomerShippingAddress(string name)
    {
        // An empty name is rejected. So is a customer that is missing or new, because the address
        // needs a saved customer.
        if (name.IsNullOrEmpty())
        {
            return false;
        }

        if (CurrentCustomer == null || CurrentCustomer.IsNew())
        {
            _navigationExplorer.ShowExceptionMessage(Resources.Dictionary.m_saveCustomerDataBeforeAddingAddress);
            return false;
        }

        ViewParams["EnableAddDelete"] = true;
        // The address dialog starts with the typed name and the customer. Add and delete are
        // enabled, and copying is disabled.
        ViewParams["InputParameter"] = new ShippingAddressCreateModel
        {
            ParentName = SelectedCustomer?.Name,
            DisableCopy = true,
            Name = name,
            CustomerId = SelectedCustomer?.Id
        };

        Wait(true);

        var result = _navigationExplorer.ShowEditShippingAddressDialog();

        if (result.Result == true)
        {
            var customerAddress = result.GetOutputResult<CustomerAddressDto>();

            if (customerAddress is { })
            {
                // The dialog returns the address it entered; it is saved for the customer here,
                // as the order address editor saves its new ship-to addresses.
                customerAddress.CustomerId = SelectedCustomer?.Id;
                customerAddress.Id = await _addressService.SaveCustomerAddress(_addressMapper.Map(customerAddress), CurrentCustomer.Id.Value);

                // The list is reloaded from its first page, and the new address is picked by name.
                // If several addresses share that name, the first is taken.
                await SearchCustomerShippingAddress(new SearchFilterModel { Skip = 0 });

                SelectedShippingAddress = ShippingAddresses.FirstOrDefault(x => x.Name == name);
            }
        }

        Wait(false);

        // Returns true once the checks pass, even if the dialog was cancelled.
        return true;
    }

    private async Task<bool> SearchCustomerShippingAddress(SearchFilterModel filter)
    {
        // With no saved customer the list is emptied and false is returned.
        if (CurrentCustomer?.Id == null)
        {
            ShippingAddresses = new ObservableRangeCollection<CustomerAddressDto>();
            return false;
        }

        var customerId = CurrentCustomer.Id.Value;

        var result = await _customerService.SearchExtendedShippingAddresses(customerId, filter);

        if (filter.Skip == 0)
        {
            ShippingAddresses = new ObservableRangeCollection<CustomerAddressDto>(result);
        }
        else
        {
            ShippingAddresses.AddRange(result);
        }

        return result.Any();
    }

    private async Task<bool> SearchRepByName(SearchFilterModel filter)
    {
        var result = await _salesRepresentativeService.Search(filter.GetNameFilter());
        // The result is turned into an array once, so it is not enumerated twice.
        var results = result as SalesRepresentativeDto[] ?? result.ToArray();
        if (filter.Skip == 0)
        {
            SalesRepresentatives = new ObservableRangeCollection<SalesRepresentativeDto>(results);
        }
        else
        {
            SalesRepresentatives.AddRange(results);
        }

        // The default sales rep is put at the top whenever the list does not already contain it.
        // This can happen on any page.
        if (SalesRepresentativeDefaultModel != null &&
            !SalesRepresentatives.Contains(SalesRepresentativeDefaultModel))
        {
            SalesRepresentatives.Insert(0, SalesRepresentativeDefaultModel);
        }

        // The result reflects only the page from the server, not the default rep that may have
        // been inserted.
        return results.Any();
    }

    private async Task<bool> SearchCustomerContactCards(SearchFilterModel filter)
    {
        // With no customer the list is left as it is and true is returned.
        if (SelectedCustomer == null)
        {
            return true;
        }

        // Only the search text is sent to the server, together with the customer id and the Phone
        // and SaleOrder flags. filter.Skip only decides whether the result replaces or extends the
        // list.
        var result = await _customerService.SearchShortContactCards(new CustomerContactCardFilter
        {
            Phone = true,
            SaleOrder = true,
            CustomerId = SelectedCustomer.Id.Value,
            Name = filter.Search
        });


        if (filter.Skip == 0)
        {
            ContactCardModels = new ObservableRangeCollection<CustomerContactCardShortModel>(result);
        }
        else
        {
            ContactCardModels.AddRange(result);
        }

        return result.Any();
    }

    private async Task<bool> AddNewCustomerContactCardForPhone(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            ResetFocus(false);

            return false;
        }

        // Names longer than the configured ContactName limit are rejected before any server call.
        if (name.Length > LimitProvider.Limit(typeof(CustomerContactCardModel), nameof(CustomerContactCardModel.ContactName)))
        {
            _navigationExplorer.ShowExceptionMessage(Resources.Dictionary.m_contactCardsNameLengthExceed);

            ResetFocus(false);
            return false;
        }

        // The new card is selected before validation, holding only the name.
        SelectedContactCardModel = new CustomerContactCardShortModel()
        {
            ContactName = name
        };

        _wait = true;

        // The server check is told whether the phone search text holds digits.
        var phone = IsPhoneNumber;

        var result =
            await _customerService.ValidateContactCards(new List<CustomerContactCardShortModel>() { SelectedContactCardModel }
                , phone);

        // An empty answer means the card is valid. Any other answer is an error message, and it is
        // shown below.
        if (string.IsNullOrWhiteSpace(result))
        {
            // The search text is parsed as a PhoneNumber. The ISO2 code and dialling code found
            // for it are stored on the card, together with the raw text.
            var countryIso2Model =
                _countryIso2Provider.GetCountryByValue((PhoneNumber)CustomerPhoneNumberSearch,
                    ((PhoneNumber)CustomerPhoneNumberSearch).iso2);

            SelectedContactCardModel.Phone = CustomerPhoneNumberSearch;
            SelectedContactCardModel.Iso2 = countryIso2Model.iso2;
            SelectedContactCardModel.PhoneNumberCountryCode = countryIso2Model.phoneCode;

            // The new card becomes the default for sale orders, sent documents and appointments.
            SelectedContactCardModel.DefaultForSaleOrder = true;
            SelectedContactCardModel.DefaultForSendDocument = true;
            SelectedContactCardModel.DefaultForDefaultAppointment = true;

            var filterSearch = new SearchFilterModel()
            {
                Skip = 0
            };

            // The card list is reloaded from its first page.
            await SearchCustomerContactCards(filterSearch);


            _wait = false;

            return true;
        }

        _wait = false;
        _navigationExplorer.ShowExceptionMessage(result);

        return false;
    }

    private async Task<bool> SearchTruckTypesByName(SearchFilterModel filter)
    {
        // The selected id is kept before reloading. Afterwards the selection is set to the
        // matching object in the new list, or to null if that page does not contain it.
        var selectedTruckTypeId = TruckType?.Id;
        // A null filter skips the search and returns true.
        if (filter != null)
        {
            var result = await _truckTypeService.Search(new NameFilter { Name = filter.Search, Skip = filter.Skip, Take = filter.Take });
            var results = result as NameDto[] ?? result.ToArray();
            if (filter.Skip == 0)
            {
                TruckTypes = new ObservableRangeCollection<NameDto>(results);
            }
            else
            {
                TruckTypes.AddRange(results);
            }

            if (selectedTruckTypeId != null)
            {
                TruckType = TruckTypes.FirstOrDefault(x => x.Id == selectedTruckTypeId);
            }

            return results.Any();
        }

        return true;
    }

    private async Task<bool> SearchShippingMethodsByName(SearchFilterModel filter)
    {
        // The search text and paging are passed on, so a later page appends the next items.
        var result = await _shippingMethodService.Search(new SearchFilterModel { Search = filter.Search, Skip = filter.Skip, Take = filter.Take });

        var results = result as NameDto[] ?? result.ToArray();
        if (filter.Skip == 0)
        {
            ShippingMethods = new ObservableRangeCollection<NameDto>(results);
        }
        else
        {
            ShippingMethods.AddRange(results);
        }

        return results.Any();
    }

    private async Task<bool> DeleteOrder(BaseChildControl window)
    {
        // A saved order is loaded from the server. An unsaved one is the model on screen.
        var order = await _loadSaleOrderById() as SaleOrderModel;

        if (order != null)
        {
            // If any line carries a promotion, the confirmation names that promotion instead of
            // the order id.
            var promo = OrderItems.FirstOrDefault(item => item.PromoId != null);
            var message = promo != null
                ? string.Format(Resources.Dictionary.m_saleOrderPromoAppliedDelete, promo.PromoName, "Point Of Sale")
                : string.Format(Resources.Dictionary.m_confirmDeletionSingle, "Point Of Sale", order.Id);

            if (_messageDialog.Show(message, MessageType.Question, System.Windows.MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.OK)
            {
                try
                {
                    Wait(true);
                    // An unsaved order only has its transaction closed. A saved one is deleted on
                    // the server.
                    if (IsNew)
                    {
                        await _transactionNavigationHelper.CloseTransaction(BusinessObjectType.PointOfSale,
                            TransactionGuid);
                    }
                    else
                    {
                        await _saleOrderService.DeleteOrder(new ActionModel { ObjectId = order.Id.Value });
                    }

                    window?.Back(true);
                    // A new order navigates back a second time.
                    if (IsNew)
                    {
                        window?.Back(false);
                    }

                    // Not reached when an exception is thrown, so the catch clears the busy state
                    // itself.
                    Wait(false);
                }
                catch (Exception ex)
                {
                    // On failure the view navigates back without the true flag, the warning is
                    // logged, and the error is shown.
                    window?.Back(false);
                    _logger.Warn($"DeleteOrder Exception {ex.Message} \n {ex.StackTrace}");
                    Wait(false);
                    _navigationExplorer.ShowExceptionMessage(ex.Message);
                }
            }
        }

        // Always returns false, whatever the outcome.
        return false;
    }

    private IList<PointOfSaleItemViewModel> GetSelectedItems()
    {
        // With no lines an empty new list is returned.
        if (OrderItems == null || OrderItems.Count == 0)
        {
            return new List<PointOfSaleItemViewModel>();
        }

        var selectedOrderItems = OrderItems.Where(x => x.Selected).ToList();

        // When no line is ticked, all lines are returned: the OrderItems collection itself, not a
        // copy. For example, 3 lines with none ticked returns all 3, and with one ticked returns
        // only that one.
        if (selectedOrderItems.Count == 0)
        {
            return OrderItems;
        }

        return selectedOrderItems;
    }

    private async Task RecalculateTaxItemLevel()
    {
        // Warehouses that ignore custom item tax codes skip the item-level recalculation.
        if (Warehouse is { IgnoreCustomItemTaxCodes: true })
        {
            return;
        }

        await _taxSelector.RecalculateItemLevel(TaxableItems());
    }

    private bool CanRecalculateTaxItemLevel()
    {
        // True only when at least one line is not the empty placeholder. When OrderItems is null,
        // the count is null and the comparison gives false.
        return OrderItems?.Count(x => !x.IsEmptyItem) > 0;
    }

    private IList<ITaxableOrderItem> TaxableItems()
    {
        // Empty placeholder lines are left out. Each remaining line is turned into its taxable
        // form.
        return OrderItems.Where(item => !item.IsEmptyItem).Select(item => item.Taxable()).ToList();
    }
}
