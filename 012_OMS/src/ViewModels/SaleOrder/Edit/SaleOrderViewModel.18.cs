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
        private void OnSubstitutedItemsPanelSave(object sender, GenericEventArgs<SaleOrderAdditionalInfoOutputModel> e)
        {
            SubstitutedItemsPanelSave(e.EventData).Forget();
        }

        private async Task SubstitutedItemsPanelSave(SaleOrderAdditionalInfoOutputModel model)
        {
            try
            {
                #region Delete Items

                if (model.ToDelete.Any())
                {
                    foreach (SaleOrderAdditionalInfoModel toDlete in model.ToDelete)
                    {
                        // A deleted entry is re-attached through the item lookup and then has its
                        // quantity cleared, rather than being removed from OrderItems.
                        SaleOrderItemViewModel item = await AttachNewSaleOrderItemByItemName(toDlete.ItemId);

                        await item.SetPromotionalItem(toDlete.IsPromotionalItem, toDlete.ParentItemId);
                        item.Ordered = null;

                        // Rows whose ParentItemId points at this item get the same promotional
                        // state as their parent.
                        if (OrderItems.Any(x => x.ParentItemId == item.Item.Id))
                        {
                            foreach (SaleOrderItemViewModel child in OrderItems.Where(x => x.ParentItemId == item.Item.Id))
                            {
                                await child.SetPromotionalItem(toDlete.IsPromotionalItem, toDlete.ParentItemId);
                            }
                        }

                        // For a substituted item, the promotional row that names it as parent has
                        // its promotional flag flipped back and its parent link dropped.
                        if (toDlete.IsSubstitutedItem)
                        {
                            SaleOrderItemViewModel originalItem = OrderItems.FirstOrDefault(x =>
                                x.ParentItemId == toDlete.ItemId && x.IsPromotionalItem != null &&
                                x.IsPromotionalItem.Value);
                            if (originalItem != null && originalItem.IsPromotionalItem != null)
                            {
                                await originalItem.SetPromotionalItem(!originalItem.IsPromotionalItem.Value, null);
                            }
                        }

                        // Prices are recalculated only in POS mode or when markup pricing is on.
                        // Otherwise the lookup price stays.
                        if (IsPosMode || UsePriceMarkup)
                        {
                            await SetPriceSaleOrderItem(item);
                        }

                        UpdateCounts();
                    }

                    // The short delay lets bound item changes settle before the collection view is
                    // re-sorted or re-filtered. RefreshView and RefreshExpenseView follow the same
                    // pattern.
                    await Task.Delay(50);
                    OrderItemsView.Refresh();
                }

                #endregion

                // Attaching is skipped when the order is locked or read-only. Deletions above are
                // not gated by these checks.
                if (model.ToAttach.Any() && IsNotLocked() && !CheckIsReadOnly())
                {
                    IsCrdLoading = true;
                    #region Attach Items
                    List<SaleOrderItemViewModel> attachedAdditionalInfos = new List<SaleOrderItemViewModel>();

                    foreach (SaleOrderAdditionalInfoModel toAttach in model.ToAttach)
                    {
                        long qty = toAttach.Qty ?? 0;
                        // Quantities are split into lines of at most 10000 each, rounding up the
                        // count: 25000 gives 3 lines, 10000 gives 1, 0 gives 0.
                        long count = qty % 10000 != 0 ? qty / 10000 + 1 : qty / 10000;

                        if (count > 1)
                        {
                            // The per-line share is computed as qty / count and then divided by
                            // 10000 before being multiplied back, so the intermediate value is in
                            // units of 10000. For 25000 over 3 lines this gives 8333 / 10000 = 0,
                            // so part is 0.
                            long part = (long)Math.Floor((double)qty / (double)count) / 10000;
                            // The last line takes whatever the first count - 1 lines did not. With
                            // part = 0 this is the whole qty, which is then multiplied by 10000
                            // again on line 279.
                            long remainingPart = qty - part * (count - 1) * 10000;

                            // Each split line attaches its own item through
                            // AttachNewSaleOrderItemByItemName, so an existing empty row is only
                            // reused for the first line.
                            for (int i = 0; i < count; i++)
                            {
                                SaleOrderItemViewModel item = await AttachNewSaleOrderItemByItemName(toAttach.ItemId);
                                SaleOrderItemViewModel attachedAdditionalInfo = await SetItemByProperties(item, toAttach);
                                attachedAdditionalInfo.Ordered =
                                    i + 1 != count ? (decimal)(part * 10000) : (decimal)(remainingPart * 10000);

                                // The attached item id differs from the requested id only when
                                // SetItemByProperties resolved a substitute. Only that case gets
                                // the substitution label, the parent link and a cleared price
                                // memo.
                                if (attachedAdditionalInfo.ItemId != toAttach.ItemId)
                                {
                                    attachedAdditionalInfo.SubstitutedItemFor = ItemFullDisplayName(toAttach.ItemDisplayName);
                                    // A substitute with no requested parent becomes its own
                                    // parent, so its ParentItemId equals its own ItemId.
                                    if (toAttach.ParentItemId == null)
                                    {
                                        attachedAdditionalInfo.ParentItemId = attachedAdditionalInfo.ItemId;
                                    }

                                    // When the promotional flag already matches the request, only
                                    // PromotionalItem is cleared. Otherwise the requested flag and
                                    // parent are copied over, overriding the self-parent set just
                                    // above.
                                    if (attachedAdditionalInfo.IsPromotionalItem == toAttach.IsPromotionalItem)
                                    {
                                        attachedAdditionalInfo.PromotionalItem = false;
                                    }
                                    else
                                    {
                                        attachedAdditionalInfo.IsPromotionalItem = toAttach.IsPromotionalItem;
                                        attachedAdditionalInfo.ParentItemId = toAttach.ParentItemId;
                                    }

                                    // The price memo is cleared so the substitute does not carry
                                    // the memo id tied to the originally requested item.
                                    attachedAdditionalInfo.PriceMemoId = null;
                                }

                                attachedAdditionalInfos.Add(attachedAdditionalInfo);
                            }

                            // The split path has already added every line, so the single-line
                            // attach below is skipped.
                            continue;
                        }

                        SaleOrderItemViewModel newItem = await AttachNewSaleOrderItemByItemName(toAttach.ItemId);
                        SaleOrderItemViewModel attachedAdditional = await SetItemByProperties(newItem, toAttach);
                        attachedAdditional.Ordered = (decimal)qty;

                        if (attachedAdditional.ItemId != toAttach.ItemId)
                        {
                            attachedAdditional.SubstitutedItemFor = ItemFullDisplayName(toAttach.ItemDisplayName);
                            if (toAttach.ParentItemId == null)
                            {
                                attachedAdditional.ParentItemId = attachedAdditional.ItemId;
                            }

                            if (attachedAdditional.IsPromotionalItem == toAttach.IsPromotionalItem)
                            {
                                attachedAdditional.PromotionalItem = false;
                            }
                            else
                            {
                                attachedAdditional.IsPromotionalItem = toAttach.IsPromotionalItem;
                                attachedAdditional.ParentItemId = toAttach.ParentItemId;
                            }

                            attachedAdditional.PriceMemoId = null;
                        }

                        attachedAdditionalInfos.Add(attachedAdditional);
                    }

                    // Only when fewer items were attached than requested (qty 0 gives a count of
                    // 0, so nothing is added) are leftover empty rows dropped and the partial list
                    // published. When the counts match, AttachedAdditionalInfos is left unchanged.
                    if (attachedAdditionalInfos.Count < model.ToAttach.Count)
                    {
                        SaleOrderItemViewModel[] emptyItems = OrderItems.Where(x => x.IsEmptyItem).ToArray();
                        foreach (SaleOrderItemViewModel empty in emptyItems)
                        {
                            OrderItems.Remove(empty);
                        }

                        AttachedAdditionalInfos = attachedAdditionalInfos;
                        return;
                    }

                    #endregion
                }
            }
            catch (Exception)
            {
                // Errors raised while the screen is still starting up close the order without the
                // usual checks. Later errors only show a message and keep the order open.
                if (!_isStartUp)
                {
                    IocContainer.Container.GetInstance<IDialogManager>().ShowErrorMessage(Resources.OrderItemsCantBeSavedClickCancelButton);
                    return;
                }

                CloseOrderWithoutCheck();
            }
            finally
            {
                // This runs on every exit, including the early returns, so the loading flag set on
                // line 260 is always reset.
                IsCrdLoading = false;
            }
        }

        private async Task<SaleOrderItemViewModel> AttachNewSaleOrderItemByItemName(
            long itemId,
            decimal? qty = null)
        {
            // An existing empty row is reused first. A new one is created only when the grid has
            // none.
            SaleOrderItemViewModel emptyItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);

            if (emptyItem is null)
            {
                emptyItem = DependencyContainer.Resolve<SaleOrderItemViewModel>();
                emptyItem.ParentViewModel = this;
                emptyItem.IsEmptyItem = true;
                emptyItem.CanChangeQty = emptyItem.CanChange = CanUpdate;

                // Initialize is started without being awaited, so
                // SetSellingItemToSaleOrderItemByItemId may run before initialization finishes.
                emptyItem.Initialize().Forget();
            }

            await SetSellingItemToSaleOrderItemByItemId(itemId, emptyItem, true, qty);

            // The flag is cleared before the check below, so that branch never adds the item to
            // OrderItems.
            emptyItem.IsEmptyItem = false;

            if (emptyItem.IsEmptyItem)
            {
                OrderItems.Add(emptyItem);
            }

            UpdateCounts();

            return emptyItem;
        }

        private async Task SetSellingItemToSaleOrderItemByItemId(
            long itemId,
            SaleOrderItemViewModel saleOrderItem,
            bool skipCheckSubstituteAndRelatedItems = false,
            decimal? qty = null)
        {
            // The lookup carries the customer, warehouses and allocation options so that price and
            // stock reflect the current order context.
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

            await saleOrderItem.SetItemAsync(
                sellingItem,
                skipCheckSubstituteAndRelatedItems: skipCheckSubstituteAndRelatedItems,
                qty: qty);
        }

        private void OnSubstitutedItemsPanelClose(object sender, EventArgs e)
        {
            UnselectAllItems();
        }

        private void UnselectAllItems()
        {
            foreach (SaleOrderItemViewModel orderItem in OrderItems)
            {
                orderItem.Selected = false;
            }
        }

        private async Task CopySo(
            bool cloneCheckPriceCost,
            bool copyEstimateCost)
        {
            await InitPostSave();

            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
            _dialogManager.ShowInfoMessage(Resources.Copied);
        }

        private async Task<bool> CreateCustomerCreditBySaleOrder(BaseChildControl window)
        {
            return await ExecuteAction(TokenType.EditSaleOrder,
                async () => await ExecuteWithWait(async () =>
                {
                    return await CreateCustomerCredit(window);
                }),
                Enums.Permissions.PermissionEnums.EditSaleOrder);
        }

        private void RemoveRequirementItem(DeleteRewItemMessageModel obj)
        {
            RemoveRequirementItem(obj.SaleOrderItemId, obj.Tag);
        }

        private void RemoveRequirementItem(long saleOrderItemId, string tag)
        {
            // Each removed requirement takes exactly one unit off the ordered quantity and removes
            // at most one matching tag.
            const int Qty = 1;

            SaleOrderItemViewModel orderItem = OrderItems.FirstOrDefault(x => x.Id == saleOrderItemId);

            // Rows with a null or zero quantity are left untouched, so the quantity never drops
            // below zero here.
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

        private async Task ReopenEstimate()
        {
            // Nothing changes unless the estimate lock is obtained. A new order with a null Id
            // locks with id 0.
            if (!await LockSoOrEst(OrderType.Estimate, Id ?? 0))
            {
                return;
            }

            // A lost, unconfirmed estimate is not reopened here. It is saved, and confirmed only
            // if the user answers Yes; both No and Cancel leave it as is.
            if (EstimateLost && !IsConfirmed)
            {
                await InitPostSave();

                var message = Resources.DiscardEstimateText + "\n" + Resources.SaveChangesPrompt;

                bool answer = _dialogManager.ShowMessagePopup(
                    Resources.Estimate,
                    message,
                    MessageButton.YesNoCancel) == EModalResult.Yes;

                if (answer)
                {
                    ConfirmSaleOrderCommand confirm = DependencyContainer.Resolve<ConfirmSaleOrderCommand>();

                    await ValidationExtension.Validator.CheckErrors(async () =>
                    {
                        await confirm.ExecuteAsyncF(this);
                        return true;
                    });
                    return;
                }

                return;
            }

            // A confirmed estimate needs explicit consent. Reopening clears the lost, confirmed,
            // credit and balance flags together.
            if (IsConfirmed)
            {
                bool answer = _dialogManager.ShowMessagePopup(
                    Resources.Confirm,
                    Resources.CommercialInvoiceExistMsg + "\n" + Resources.ReopenQst,
                    MessageButton.YesNo) == EModalResult.Yes;

                if (!answer)
                {
                    return;
                }

                LostEstimateDate = null;
                IsConfirmed = false;
                EstimateLost = false;
                IsCredit = false;
                DontChangeBalance = false;
            }

            // The server result is applied back before the post-save step, so InitPostSave sees
            // the reopened state.
            bool rb = await _saleOrderManager.UpdateSaleOrderIsConfirmed(this.GetModel(), false);
            UpdateBasedOnModel(rb);

            await InitPostSave();

            if (Print || EstimateSend)
            {
                // Sending without printing still generates the report, using a print count of 0.
                _reportManager.PrintEstimateReport(this.GetModel(), printCount: Print ? 1 : 0);
            }
        }

        private async Task CheckSaleRepAsync()
        {
            // The cached salesperson list is reused when present. It is rebuilt into a new
            // collection either way, so bindings see a fresh instance.
            CustomerShortDto[] customers = SalespersonCustomers is not null
                ? SalespersonCustomers.ToArray()
                : await _customerService.LoadSalespersonCustomers(SalesRepresentative?.Id);

            SalespersonCustomers = new ObservableRangeCollection<CustomerShortDto>(customers);

            RaisePropertyChanged(nameof(SalespersonCustomers));

            CheckSalesRep();
        }

        private void ShowCurrency()
        {
            // Closed lines are excluded from the currency breakdown, but the header Total is
            // passed as it is.
            List<SaleOrderItemModel> items = _saleOrderUtilsManager
                .GetItemModels(false, false).Where(x => x.Status != SaleOrderItemStatus.Closed).ToList();

            OrderCurrencyViewModel.Total = Total;
            OrderCurrencyViewModel.Show(_orderCurrencyItemMapper.Map(items));
        }

        private async Task RefreshView()
        {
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
            if (obj is SaleOrderItemViewModel item)
            {
                if (item.IsEmptyItem)
                    return true;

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
            if (string.IsNullOrEmpty(query) || selectedItem == null)
                return true;

            var upperQuery = query.ToUpperInvariant();
            return selectedItem.Name?.ToUpperInvariant().Contains(upperQuery) == true
                   || descriptions?.Any(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(upperQuery)) == true
                   || selectedItem.ManufacturerPartNumber?.ToUpperInvariant().Contains(upperQuery) == true;
        }

        private void OnChargePaymentApproved(object sender, ChargePaymentApprovedEventArgs e)
        {
            ChargePaymentApproved().Forget();
        }

        private async Task ChargePaymentApproved()
        {
            // ConfigureAwait(false) means UpdateAmount may continue off the UI thread.
            await ChargeAutomaticallyOrPrint().ConfigureAwait(false);
            await UpdateAmount();
        }

        private void ApplyAmount(ApplyAmountActionParam param)
        {
            SaleOrderItemViewModel item = OrderItems.FirstOrDefault(x => x.Model.InternalUniqueId == param.UniqueNumber);
            if (item is not null)
            {
                item.TotalAmount = param.Amount;
            }
        }

        private bool ValidateShippingAddress()
        {
            return _addressManager.ValidateAddress(
                AddressValidationSettingsRule,
                OrderShippingAddress,
                HideCustomerNameOnShipToAddress,
                ContactCardRequiredOnAddressPopup);
        }

        private List<string> GetValidationErrorsShippingAddress()
        {
            return _addressManager.GetValidationErrorsAddress(
                AddressValidationSettingsRule,
                OrderShippingAddress,
                HideCustomerNameOnShipToAddress,
                ContactCardRequiredOnAddressPopup);
        }

        private async Task SetNonTax()
        {
            var nonTax = await _taxCodeService.GetFirstNonTaxable();

            // The non-taxable code is applied only to real rows and never to the empty entry row.
            // A snapshot list is taken before the loop.
            foreach (SaleOrderItemViewModel item in OrderItems.Where(x => !x.IsEmptyItem).ToList())
            {
                item.SelectedTaxCode = nonTax;
            }
        }
        private async Task LoadShippingAddressDefaultContactCard()
        {
            BasisShippingAddressModel defaultBasisShippingAddressModel = await _basisShippingAddressManager.GetDefaultByCustomerId(SelectedCustomer.Id);
            if (defaultBasisShippingAddressModel is not null)
            {
                var contactCard = await _customerContactCardService.GetSingleById(defaultBasisShippingAddressModel.ContactCardId);
                // The default ship-to contact card is applied only when its search type is My. A
                // non-taxable code is set only when none is chosen yet.
                if (contactCard is not null && contactCard.SearchType == ContactCardSearchType.My)
                {
                    SelectedContactCard = contactCard.ToContactCardShortModel().ToSaleObservableCollection();

                    if (TaxCode is null)
                    {
                        TaxCode = await _taxCodeService.GetFirstNonTaxable();
                    }
                }
            }
        }
        private bool ValidateShippingOrderDate()
        {
            // With no shipment date the check passes. A shipment date without an order date fails
            // it. Same-day shipment is allowed because only the date parts are compared.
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

        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            NameFilter nameFilter = filter.GetNameFilter();

            IList<UserModel> users = await _userService.Search(new UserFilter
            {
                Name = nameFilter.Name,
                Skip = nameFilter.Skip,
                Take = nameFilter.Take
            });

            var usersArray = users as UserModel[] ?? users.ToArray();
            // Skip 0 starts a new search and replaces the list. Later pages are appended. The
            // return value tells the paging control whether more results came back. The carrier,
            // shipping type, driver and checklist searches below follow the same rule.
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
            _timer?.Stop();
            _timer = null;
        }

        private bool ValidateSelectedContactCard()
        {
            return SelectedContactCard is not null && SelectedContactCard.Any(x => !string.IsNullOrWhiteSpace(x.Email));
        }

        private bool ValidateAllocationStore()
        {
            // When either store is not set yet, the check passes. Otherwise the allocation store
            // must differ from the order's store.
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
            return !ShippingZoneRequired || ShippingZone != null;
        }

        /// <summary>
        /// With closed quote requests linked to the order, only a quote carrier is accepted.
        /// </summary>
        private bool ValidateCarrier()
        {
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
            new EditNoteCommand().Execute(new EditNoteModel
            {
                Notes = Notes,
                Description = null,
                BusinessObjectType = BusinessObjectType,
                ShowTags = false,
                ShowDescriptions = false,
                Tags = new ObservableCollection<TagModel>()
            });

            // The notes dialog edits Notes in place, so the count is raised afterward to refresh
            // the badge.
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
            if (SelectedCustomer?.Id is null)
            {
                return;
            }

            CompanyInfoSettingDto companyInfo =
                await _companySettingsProvider.LoadCompanyDataByCustomer(SelectedCustomer.Id.Value,
                    SalesRepresentative?.Id,
                    BusinessObjectType.LumberSaleOrder);

            // Blank terms from company settings never overwrite the current text.
            if (companyInfo is not null && !string.IsNullOrEmpty(companyInfo.TermsAndConditions))
            {
                TermsAndConditions = companyInfo.TermsAndConditions;
            }
        }

        private async Task SaveSalesOrderDate()
        {
            SaleOrderModel model = new SaleOrderModel
            {
                Id = Id,
                SalesOrderDate = SalesOrderDate,
                ShipmentDate = ShipmentDate
            };

            SaleOrderModel saleOrder = await _saleOrderManager.UpdateSaleOrderDates(model);

            // Server dates overwrite local ones only when they are present, so a null reply keeps
            // what the user entered.
            if (saleOrder.SalesOrderDate != null)
            {
                SalesOrderDate = saleOrder.SalesOrderDate;
            }

            if (saleOrder.ShipmentDate != null)
            {
                ShipmentDate = saleOrder.ShipmentDate;
            }

            _saleOrderDrivingApiService.LogLocalRequestResult(Id, SaleOrderRequestLogExecutionPoint.SaleOrderDates);

            if (IsMobileClient)
            {
                await SendNotificationToSaleOrderUsersAsync();
            }
        }

        private bool CanSaveSalesOrderDate()
        {
            if (ValidationManager is null)
            {
                return false;
            }

            // Saving dates is allowed only for shipped orders with no date validation errors. It
            // is refused when no validation manager exists.
            return
                !ValidationManager.CheckErrors(() => SalesOrderDate) &&
                !ValidationManager.CheckErrors(() => ShipmentDate) && IsShipped;
        }

        private void AddNewLabel(string name)
        {
            // The typed text is handed to the label dialog through ViewParams so it can prefill
            // the new label.
            ViewParams["AddNewSearch"] = name;

            LabelDto outputResult =
                _navigationExplorer.ShowLabelEditDialog().GetOutputResult<LabelDto>();

            // Inactive or cancelled labels are not offered. The new label is put first in the
            // list.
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
            if (OrderShippingAddress is null || string.IsNullOrEmpty(OrderShippingAddress.Zip))
            {
                return;
            }

            // The setting that keeps the shipping zone fixed wins over any zip-based lookup.
            if (DontChangeShippingZoneAfterShippingAddressChangingOnSoSho)
            {
                return;
            }

            NameDto getByZip = await _zoneService.GetByZip(OrderShippingAddress.Zip);

            if (getByZip is not null)
            {
                ShippingZone = getByZip;
                return;
            }

            // When the zip has no matching zone, the current zone is cleared only when it differs
            // from the address's own zone.
            if (ShippingZone is not null && ShippingZone.Id is not null && ShippingZone.Id != OrderShippingAddress?.ZoneId)
            {
                ShippingZone = null;
            }
        }
        private async Task<bool> SearchChecklists(SearchFilterModel filter)
        {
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
    }
}
