/*
 * Partial class holding the sale order editor's helper actions and validation rules. Output of the
 * additional item info panel becomes order lines: each item id is loaded as a selling item, using
 * the order's customer, store and allocation settings, and set on a placeholder row or on the
 * focused line. Totals, counts and the items view are refreshed afterwards. Other members copy the
 * order, create a customer credit or reopen an estimate through the sale order services. Row
 * filters serve the items and expenses views, and several rules check the shipping address, dates,
 * stores, zone, carrier and contact card. The paged search helpers replace their lookup list on
 * the first page and append to it on later pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Scheduling;
using Microsoft.Extensions.Logging;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Controls.NoteOrder;
using OMS.Core.Base;
using OMS.Core.Base.Events;
using OMS.Core.Models;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.TransferOrder;
using OMS.Domain.Models.User;
using OMS.ECommerce.Models.Enums;
using OMS.Managers;
using OMS.Measurements.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Domain.Models.OrderDescription;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Reports;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Invoice;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Model;
using Flurl;
using OMS.UnitOfMeasure.Models.Enums;
using Newtonsoft.Json;
using OMS.Quoting.Models;
using OMS.Shared.Common.Models;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.User;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel :
        BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel,
        IPaymentBasedViewModel,
        IDiscountableOrderModel,
        IDiscountableOrder,
        IDiscountable,
        ICanAttachFileViewModel,
        ISaleOrderViewModel,
        IBaseViewModel,
        ICustomerHoldOrder,
        IContainsMarkerDetailedPanel,
        ISyncEntityViewModel,
        IIdModel,
        ICalculateOrderTotal,
        IInvoiceDetailedPanelParent,
        IAddFreightParentViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        /// <summary>
        /// Event handler that starts the save without awaiting it; failures inside it are caught
        /// and shown there, not raised here.
        /// </summary>
        private void OnSubstitutedItemsPanelSave(object sender, GenericEventArgs<SaleOrderAdditionalInfoOutputModel> e)
        {
            SubstitutedItemsPanelSave(e.EventData).Forget();
        }

        /// <summary>
        /// Adds what the additional item info panel hands back: the related items picked on its
        /// related tab and a picked related item each become a new line with the picked quantity;
        /// a picked substitute replaces the item of the focused line, which keeps its ordered
        /// quantity. Nothing is added while the order cannot be changed.
        /// </summary>
        private async Task SubstitutedItemsPanelSave(SaleOrderAdditionalInfoOutputModel model)
        {
            // A null payload or a read-only order ends the save before any line changes.
            if (model == null || !IsAllowUpdate)
            {
                return;
            }

            try
            {
                // Related items from the list and the single related item are gathered first, so
                // one loop attaches both kinds.
                var toAttach = new List<IdQtyDto>();
                if (model.SelectedRelatedItems != null)
                {
                    toAttach.AddRange(model.SelectedRelatedItems);
                }

                if (model.RelatedItem != null)
                {
                    toAttach.Add(model.RelatedItem);
                }

                // Entries without an Id are skipped. Each attach is awaited before the next
                // begins, so lines are added in list order, with the single related item last.
                foreach (var relatedItem in toAttach.Where(x => x.Id.HasValue))
                {
                    await AttachNewSaleOrderItemByItemName(relatedItem.Id.Value, relatedItem.Qty);
                }

                if (model.SubstituteItem?.Id != null)
                {
                    // Only a real focused line, not the empty placeholder row, has its item
                    // replaced. Its current Ordered value is passed as the quantity. With no such
                    // line, the substitute is attached as a new line with the picked quantity.
                    if (SelectedOrderItem is { IsEmptyItem: false } selectedLine)
                    {
                        await SetSellingItemToSaleOrderItemByItemId(model.SubstituteItem.Id.Value, selectedLine, true, selectedLine.Ordered);
                    }
                    else
                    {
                        await AttachNewSaleOrderItemByItemName(model.SubstituteItem.Id.Value, model.SubstituteItem.Qty);
                    }
                }

                // Counts, totals and the filtered view are updated once, after all lines are in
                // place, rather than once per attached item.
                UpdateCounts();
                CalculateTotalAmount();
                OrderItemsView.Refresh();
            }
            catch (Exception exception)
            {
                // The lines stay as far as they were added, and the order stays open.
                _messageDialog.Show(exception);
            }
        }

        private async Task<SaleOrderItemViewModel> AttachNewSaleOrderItemByItemName(
            long itemId,
            decimal? qty = null)
        {
            // The first empty placeholder row is reused as the target. A new one is resolved from
            // the container only when the list has none.
            SaleOrderItemViewModel emptyItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);

            if (emptyItem is null)
            {
                emptyItem = DependencyContainer.Resolve<SaleOrderItemViewModel>();
                emptyItem.ParentViewModel = this;
                emptyItem.IsEmptyItem = true;
                // A freshly made row may change its quantity and content only when the order
                // allows updates.
                emptyItem.CanChangeQty = emptyItem.CanChange = CanUpdate;

                // Initialization is started without being awaited, so loading the selling item
                // below may run while it is still in progress.
                emptyItem.Initialize().Forget();
            }

            // The skip flag is passed as true, so the item is set without the substitute and
            // related item check that the flag controls.
            await SetSellingItemToSaleOrderItemByItemId(itemId, emptyItem, true, qty);

            // From here on the row counts as a real line, not as the placeholder.
            emptyItem.IsEmptyItem = false;

            if (emptyItem.IsEmptyItem)
            {
                OrderItems.Add(emptyItem);
            }

            UpdateCounts();

            return emptyItem;
        }

        /// <summary>
        /// Loads one selling item by id with the header's context: customer, store, allocation
        /// store, the check other stores setting and the storage location setting. Header values
        /// that are unset go to the service as null.
        /// </summary>
        private async Task SetSellingItemToSaleOrderItemByItemId(
            long itemId,
            SaleOrderItemViewModel saleOrderItem,
            bool skipCheckSubstituteAndRelatedItems = false,
            decimal? qty = null)
        {
            SellingItemModel sellingItem = await _itemService.LoadSingleSellingItemById(
                new LoadSellingItemsByIdsModel
                {
                    Ids = new List<long> { itemId },
                    UomType = UnitOfMeasureBusinessObjectType.ItemLookup,
                    CustomerId = SelectedCustomer?.Id,
                    WarehouseId = Warehouse?.Id,
                    CheckOtherStock = CheckOtherStores,
                    AllocationWarehouseId = AllocationWarehouse?.Id,
                    ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation
                });

            // The loaded item, the skip flag and the optional quantity are handed to the line,
            // which fills itself from them.
            await saleOrderItem.SetItemAsync(
                sellingItem,
                skipCheckSubstituteAndRelatedItems: skipCheckSubstituteAndRelatedItems,
                qty: qty);
        }

        private void OnSubstitutedItemsPanelClose(object sender, EventArgs e)
        {
            // Closing the panel clears the row selection, so no line stays selected once the panel
            // is gone.
            UnselectAllItems();
        }

        private void UnselectAllItems()
        {
            foreach (SaleOrderItemViewModel orderItem in OrderItems)
            {
                orderItem.Selected = false;
            }
        }

        /// <summary>
        /// Copies the saved order into a new order and opens it. cloneCheckPriceCost keeps the copy
        /// and its lines linked to this order; copyEstimateCost takes the expense lines along.
        /// </summary>
        private async Task CopySo(
            bool cloneCheckPriceCost,
            bool copyEstimateCost)
        {
            // An order that has never been saved has no Id, so there is nothing to copy.
            if (Model.Id == null)
            {
                return;
            }

            // One flag drives both link settings, for the order and for its lines. Expenses are
            // skipped exactly when copyEstimateCost is false.
            var newSaleOrderId = await _saleOrderService.GetNewCopySaleOrder(new InitNewCopySaleOrderCommandModel
            {
                SaleOrderId = Model.Id.Value,
                LinkToSource = cloneCheckPriceCost,
                LinkItemsToSource = cloneCheckPriceCost,
                SkipExpenses = !copyEstimateCost
            });

            // The new order opens first, and the user is told it was copied only after opening
            // succeeds.
            await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, newSaleOrderId);
            _sendNotificationManager.Info(Resources.Dictionary.m_SaleOrderCopied);
        }

        private async Task<bool> CreateCustomerCreditBySaleOrder(BaseChildControl window)
        {
            // The busy state is on while the credit is created, and the finally block clears it
            // even when creation returns false or throws.
            Wait(true);
            try
            {
                return await CreateCustomerCredit(window);
            }
            finally
            {
                Wait(false);
            }
        }

        private void RemoveRequirementItem(DeleteRewItemMessageModel obj)
        {
            RemoveRequirementItem(obj.SaleOrderItemId, obj.Tag);
        }

        /// <summary>
        /// Takes one unit off the line with the given id and removes the first tag whose text
        /// matches. For example, Ordered 3 with tag "A" becomes 2 with that tag gone. An unknown
        /// id, or a null or zero Ordered, leaves both quantity and tags unchanged.
        /// </summary>
        private void RemoveRequirementItem(long saleOrderItemId, string tag)
        {
            const int Qty = 1;

            SaleOrderItemViewModel orderItem = OrderItems.FirstOrDefault(x => x.Id == saleOrderItemId);

            if (orderItem is not null && orderItem.Ordered is not null && orderItem.Ordered > 0)
            {
                orderItem.Ordered = orderItem.Ordered - Qty;

                TagModel tagModel = orderItem.Tags.FirstOrDefault(x => x.Text == tag);

                if (tagModel is not null)
                {
                    orderItem.Tags.Remove(tagModel);
                }
            }
        }

        /// <summary>
        /// Reopens the closed estimate after the user agrees, then reloads it.
        /// </summary>
        private async Task ReopenEstimate()
        {
            // An unsaved order has no estimate to reopen.
            if (Model.Id == null)
            {
                return;
            }

            if (_messageDialog.Show(Resources.Dictionary.q_ReopenEstimate, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // The order is reloaded only when the service reports that the reopen worked;
            // otherwise the screen keeps its current state.
            if (await _saleOrderService.ReopenEstimate(Model.Id))
            {
                await RefreshAsync();
            }
        }

        /// <summary>
        /// Checks the sales rep of the order again, and the alternate reps that depend on it.
        /// </summary>
        private Task CheckSaleRepAsync()
        {
            // The sales rep is validated first, then the alternate reps, whose rule depends on it.
            Validate(() => SalesRepresentative);
            Validate(() => SelectedAltSalesReps);
            return Task.CompletedTask;
        }

        private void ShowCurrency()
        {
            // Lines with Closed status are left out of the currency breakdown, while the total
            // passed on is the order's full Total.
            List<SaleOrderItemModel> items = _saleOrderUtilsManager
                .GetItemModels(false, false).Where(x => x.Status != SaleOrderItemStatus.Closed).ToList();

            OrderCurrencyViewModel.Total = Total;
            OrderCurrencyViewModel.Show(_orderCurrencyItemMapper.Map(items));
        }

        private async Task RefreshView()
        {
            // The refresh waits 50 ms instead of running at once, so it takes place after the
            // current work has finished.
            await Task.Delay(50);
            OrderItemsView.Refresh();
        }

        private async Task RefreshExpenseView()
        {
            await Task.Delay(50);
            ExpensesView.Refresh();
        }

        /// <summary>
        /// Row filter for the items view: the status filter (when set) and SearchQuery both apply.
        /// Empty placeholder rows and rows with no item chosen stay visible; the query is matched,
        /// ignoring case, in the item name, a description text or the manufacturer part number.
        /// </summary>
        public bool FilterItems(object obj)
        {
            // Any object that is not an item line is hidden.
            if (obj is SaleOrderItemViewModel item)
            {
                if (item.IsEmptyItem)
                    return true;

                // With a status filter set, only lines in exactly that status pass; with no
                // filter, status is ignored.
                if (Status.HasValue && item.Status != Status.Value)
                    return false;

                return MatchesSearch(SearchQuery, item.Model?.Item, item.Descriptions);
            }

            return false;
        }

        /// <summary>
        /// Row filter for the expenses view, with the same rules as FilterItems and SearchExpenseQuery.
        /// </summary>
        public bool FilterExpenses(object obj)
        {
            if (obj is SaleOrderItemExpenseItemViewModel item)
            {
                if (item.IsEmptyItem)
                    return true;

                if (Status.HasValue && item.Status != Status.Value)
                    return false;

                return MatchesSearch(SearchExpenseQuery, item.SelectedItem, item.Descriptions);
            }

            return false;
        }

        private static bool MatchesSearch(string query, SellingItemModel selectedItem, List<OrderDescriptionModel> descriptions)
        {
            // An empty query shows every row, and so does a row with no item chosen, whatever the
            // query. For example, query "bolt" matches item name "Hex Bolt" because both are
            // upper-cased with invariant culture.
            if (string.IsNullOrEmpty(query) || selectedItem == null)
                return true;

            var upperQuery = query.ToUpperInvariant();
            // Comparing with true turns a null from a missing name, description list or part
            // number into a non-match.
            return selectedItem.Name?.ToUpperInvariant().Contains(upperQuery) == true
                   || descriptions?.Any(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(upperQuery)) == true
                   || selectedItem.ManufacturerPartNumber?.ToUpperInvariant().Contains(upperQuery) == true;
        }

        private void OnChargePaymentApproved(object sender, ChargePaymentApprovedEventArgs e)
        {
            // Handler that runs the recalculation without awaiting it.
            ChargePaymentApproved().Forget();
        }

        /// <summary>
        /// A charge approved on the payment panel changes what is paid, so the totals and the
        /// payment term amounts are worked out again.
        /// </summary>
        private Task ChargePaymentApproved()
        {
            // Totals are recalculated before the payment term amounts are updated.
            CalculateTotalAmount();
            UpdatePaymentTermTransactionInfo();
            return Task.CompletedTask;
        }

        private void ApplyAmount(ApplyAmountActionParam param)
        {
            // The line is found by its InternalUniqueId. When no line matches, the amount is
            // dropped without effect.
            SaleOrderItemViewModel item = OrderItems.FirstOrDefault(x => x.Model.InternalUniqueId == param.UniqueNumber);
            if (item is not null)
            {
                item.TotalAmount = param.Amount;
            }
        }

        private bool ValidateShippingAddress()
        {
            // Returns a single pass or fail for the ship-to address, using the validation rule and
            // the customer-name and contact-card settings.
            return _addressManager.ValidateAddress(
                AddressValidationSettingsRule,
                OrderShippingAddress,
                HideCustomerNameOnShipToAddress,
                ContactCardRequiredOnAddressPopup);
        }

        private List<string> GetValidationErrorsShippingAddress()
        {
            // Same inputs as ValidateShippingAddress, but returns the individual error messages
            // for display.
            return _addressManager.GetValidationErrorsAddress(
                AddressValidationSettingsRule,
                OrderShippingAddress,
                HideCustomerNameOnShipToAddress,
                ContactCardRequiredOnAddressPopup);
        }

        private async Task SetNonTax()
        {
            // The first non-taxable tax code is fetched once and set on every real line, skipping
            // the placeholder row. The list is copied first, so setting codes cannot disturb the
            // enumeration.
            var nonTax = await _taxCodeService.GetFirstNonTaxable();

            foreach (SaleOrderItemViewModel item in OrderItems.Where(x => !x.IsEmptyItem).ToList())
            {
                item.SelectedTaxCode = nonTax;
            }
        }
        /// <summary>
        /// Selects the contact card set on the chosen ship-to address, if it has one.
        /// </summary>
        private async Task LoadShippingAddressDefaultContactCard()
        {
            await SyncSelectedShippingAddressContactCard();
        }

        /// <summary>
        /// No shipment date is valid. Only the date parts are compared, so a shipment on the same
        /// calendar day as the order passes whatever the times. A shipment date with no order date
        /// fails.
        /// </summary>
        private bool ValidateShippingOrderDate()
        {
            if (ShipmentDate is null)
            {
                return true;
            }

            DateTime? shipmentDate = ShipmentDate.Date;
            DateTime? salesOrderDate = SalesOrderDate?.Date;

            if (!shipmentDate.HasValue || !salesOrderDate.HasValue)
            {
                return false;
            }

            return shipmentDate.Value >= salesOrderDate.Value;
        }

        /// <summary>
        /// Paging pattern shared by the search helpers: Skip 0 starts a new list and later pages
        /// append to it. The result tells whether this page returned any rows.
        /// </summary>
        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            NameFilter nameFilter = filter.GetNameFilter();

            IList<UserModel> users = await _userService.Search(new UserFilter
            {
                Name = nameFilter.Name,
                Skip = nameFilter.Skip,
                Take = nameFilter.Take
            });

            // The result is materialized once into an array, reusing it when the service already
            // returned one, so the list and the Any check enumerate the same data.
            var usersArray = users as UserModel[] ?? users.ToArray();
            if (filter.Skip == 0)
            {
                Users = new ObservableRangeCollection<UserModel>(usersArray);
            }
            else
            {
                Users.AddRange(usersArray);
            }

            return usersArray.Any();
        }

        private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
        {
            // An empty carrier type list is passed along with the name filter.
            IList<CarrierDto> carriers = await _carrierService.Search(
                filter.GetNameFilter(),
                new List<CarrierType>());

            var carrierArray = carriers as CarrierDto[] ?? carriers.ToArray();
            if (filter.Skip == 0)
            {
                Carriers = new ObservableRangeCollection<CarrierDto>(carrierArray);
            }
            else
            {
                Carriers.AddRange(carrierArray);
            }

            return carrierArray.Any();
        }
        private async Task<bool> SearchShippingTypes(SearchFilterModel filter)
        {
            IList<ShippingTypeDto> shippingTypes = await _shippingTypeService.Search(new ShippingTypeFilter
            {
                Name = filter.Search,
                Take = filter.Take,
                Skip = filter.Skip,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection
            });

            if (filter.Skip == 0)
            {
                // Unlike the other searches, the first page here creates a plain
                // ObservableCollection.
                ShippingTypes = new ObservableCollection<ShippingTypeDto>(shippingTypes);
            }
            else
            {
                ShippingTypes.AddRange(shippingTypes);
            }

            return shippingTypes.Any();
        }

        private void StopTimer()
        {
            // Stops the timer if there is one and drops the reference, so a second call does
            // nothing.
            _timer?.Stop();
            _timer = null;
        }

        private bool ValidateSelectedContactCard()
        {
            // Valid only when the selected contact cards include at least one with a non-blank
            // email.
            return SelectedContactCard is not null && SelectedContactCard.Any(x => !string.IsNullOrWhiteSpace(x.Email));
        }

        private bool ValidateAllocationStore()
        {
            // When either store or its Id is missing, the rule does not apply. Otherwise, the
            // allocation store must differ from the order's store.
            if (AllocationWarehouse is null ||
                AllocationWarehouse.Id is null ||
                Warehouse is null ||
                Warehouse.Id is null)
            {
                return true;
            }

            return AllocationWarehouse.Id != Warehouse.Id;
        }

        private bool ValidateShippingZone()
        {
            // A zone is needed only when ShippingZoneRequired is set.
            return !ShippingZoneRequired || ShippingZone != null;
        }

        /// <summary>
        /// With closed quote requests linked to the order, only a quote carrier is accepted.
        /// </summary>
        private bool ValidateCarrier()
        {
            // With no model loaded the carrier counts as invalid. With no closed quote requests
            // linked, any carrier, or none, is accepted.
            if (Model == null)
            {
                return false;
            }

            if (!Model.HasLinkedClosedQuoteRequests)
            {
                return true;
            }

            return SelectedCarrier != null && SelectedCarrier.Type == CarrierType.Quote;
        }

        private void OpenNotesDialog()
        {
            // The notes dialog opens with the order's notes and with tags and descriptions hidden.
            // NotesCount is raised afterwards, since the dialog may have changed the notes.
            new EditNoteCommand().Execute(new EditNoteModel
            {
                Notes = Notes,
                Description = null,
                BusinessObjectType = BusinessObjectType,
                ShowTags = false,
                ShowDescriptions = false,
                Tags = new ObservableCollection<TagModel>()
            });

            RaisePropertyChanged(nameof(NotesCount));
        }

        private async Task<bool> SearchDriversByName(SearchFilterModel filter)
        {
            IList<DriverListDto> drivers = await _driverService.Search(new DriverFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                // Drivers follow the same paging pattern, but the service list is used directly
                // and is not copied to an array first.
                Drivers = new ObservableRangeCollection<DriverListDto>(drivers);
            }
            else
            {
                Drivers.AddRange(drivers);
            }

            return drivers.Any();
        }

        private async Task UpdateTermsAndConditions()
        {
            // Terms depend on the customer, so nothing is loaded until a saved customer is
            // selected.
            if (SelectedCustomer?.Id is null)
            {
                return;
            }

            CompanyInfoSettingDto companyInfo =
                await _companySettingsProvider.LoadCompanyDataByCustomer(SelectedCustomer.Id.Value,
                    SalesRepresentative?.Id,
                    BusinessObjectType.LumberSaleOrder);

            // The current terms are kept when the company data is missing or has no terms text.
            if (companyInfo is not null && !string.IsNullOrEmpty(companyInfo.TermsAndConditions))
            {
                TermsAndConditions = companyInfo.TermsAndConditions;
            }
        }

        /// <summary>
        /// Saves the sales order date of a shipped order.
        /// </summary>
        private async Task SaveSalesOrderDate()
        {
            // Assumes SalesOrderDate is set. Only the date is saved here, not the whole order.
            await _saleOrderService.SaveSalesOrderDate(Model.Id, SalesOrderDate!.Value);
            _sendNotificationManager.Success(Resources.Dictionary.m_Save);
        }

        private bool CanSaveSalesOrderDate()
        {
            // With no validation manager yet, saving the date is disabled.
            if (ValidationManager is null)
            {
                return false;
            }

            // Allowed only for a shipped order whose sales order date and shipment date both pass
            // validation.
            return
                !ValidationManager.CheckErrors(() => SalesOrderDate) &&
                !ValidationManager.CheckErrors(() => ShipmentDate) && IsShipped;
        }

        private void AddNewLabel(string name)
        {
            // The label dialog opens with no Id and with the typed name as its search text.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            LabelDto outputResult =
                _navigationExplorer.ShowLabelEditDialog().GetOutputResult<LabelDto>();

            // An inactive or cancelled result adds nothing. An accepted label is copied with only
            // its Id and Name and put at the top of the list.
            if (outputResult is not null && !outputResult.IsInactive)
            {
                var result = new LabelDto
                {
                    Id = outputResult.Id,
                    Name = outputResult.Name
                };

                Labels.Insert(0, result);
            }
        }

        private async Task TrySetZone()
        {
            // Without a zip code there is nothing to look up, and the setting below turns off the
            // zone change on address change.
            if (OrderShippingAddress is null || string.IsNullOrEmpty(OrderShippingAddress.Zip))
            {
                return;
            }

            if (DontChangeShippingZoneAfterShippingAddressChangingOnSoSho)
            {
                return;
            }

            NameDto getByZip = await _zoneService.GetByZip(OrderShippingAddress.Zip);

            // A zone found for the zip code replaces the current zone.
            if (getByZip is not null)
            {
                ShippingZone = getByZip;
                return;
            }

            // With no zone for the zip, the current zone is cleared only when it differs from the
            // address's own ZoneId. For example, zone 5 and address ZoneId 5 keep the zone, while
            // address ZoneId 7 or null clears it.
            if (ShippingZone is not null && ShippingZone.Id is not null && ShippingZone.Id != OrderShippingAddress?.ZoneId)
            {
                ShippingZone = null;
            }
        }
        private async Task<bool> SearchChecklists(SearchFilterModel filter)
        {
            // Checklists are searched by name within the lumber sale order type, with the same
            // paging as the other searches.
            IList<OrderChecklistDto> checklists = await _orderChecklistService.Search(
                filter.GetNameFilter(),
                BusinessObjectType.LumberSaleOrder);

            if (filter.Skip == 0)
            {
                Checklists = new ObservableRangeCollection<OrderChecklistDto>(checklists);
            }
            else
            {
                Checklists.AddRange(checklists);
            }

            return checklists.Any();
        }

        /// <summary>
        /// Creates a customer credit from the saved order and opens it; the order itself is kept.
        /// Unsaved changes are saved first, so the credit is built from what is on screen.
        /// </summary>
        private async Task<bool> CreateCustomerCredit(BaseChildControl window)
        {
            // Without a saved Id there is no order to build a credit from.
            if (Model?.Id == null)
            {
                return false;
            }

            // If there are unsaved changes and the save fails, no credit is created.
            if (IsChanged && !await Save(window))
            {
                return false;
            }

            var customerCreditId = await _customerCreditService.CreateBySaleOrder(Model.Id.Value, false);
            // The new credit opens after it is created, and true reports success to the caller.
            await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.CustomerCredit, customerCreditId);

            return true;
        }
    }
}
