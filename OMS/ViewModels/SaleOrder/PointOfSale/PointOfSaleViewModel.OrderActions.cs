/*
 * Handles the point-of-sale order actions: adding lines, resetting the screen to a fresh order,
 * recomputing the discount and the customer-balance gift card payment, and creating pick orders.
 * SelectItem is the central path: AddItemDialog sends misc items to it, and it either merges a
 * scan into an existing line of OrderItems or builds new lines. It then updates SelectedOrderItem,
 * the totals and the payment panel. Reset restores a fresh order in a set sequence: it clears
 * payments and lines, switches to the first anonymous customer, loads or keeps the model, applies
 * company and warehouse settings, and then sets the customer again. Company settings come from
 * _companySettingsProvider on each call.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using DevExpress.Xpf.Grid;
using MireDex.Client.ViewModels;
using Newtonsoft.Json;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models;
using OMS.Measurements;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UserControls.Orders;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Payments.SaleOrderPayments;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Warehouse;
using OMS.ViewModels.Orders;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using OMS.Domain.Models.SaleOrders;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.SaleOrder.Base;
using OMS.View.Core.Controls.Dialog;
using OMS.Utils;

#endregion

namespace OMS.ViewModels.SaleOrder.PointOfSale {
    using Dictionary = OMS.Resources.Dictionary;
    public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>,
                                                ISaleOrderViewModel,
                                                IQuickSaveOrderViewModel,
                                                ICustomerPaymentBasedViewModel {

        #region Methods

        #region SaleOrderItemActions 

        /// <summary>
        /// Misc items come from their own dialog and are added as a forced new line without the
        /// rate and quantity popup. Every other item goes through QuickAddItem.
        /// </summary>
        private async Task AddItemDialog(AddItemDialogModel model) {
            if (model.IsMisc) {
                DialogControl<AddMiscItemDialogModel> dialogControl = new DialogControl<AddMiscItemDialogModel>(typeof(PosAddMiscItemDialog));
                var miscItemResult = await dialogControl.ShowDialog(model.Name, "Misc Item");
                if (miscItemResult?.Item != null) {
                    var item = miscItemResult.Item;
                    await SelectItem(item, null, forceNewItem: true, skipRateAndQtyPopupPos: true, isMisc: true);
                    // Relies on SelectItem having made the new line the SelectedOrderItem, which
                    // it does when it runs to the end with isBulkAdd false. A missing rate becomes
                    // 0, and the description records the barcode that was not found.
                    SelectedOrderItem.Rate = miscItemResult.Rate ?? 0;
                    SelectedOrderItem.AddDescription(string.Format(Resources.Dictionary.m_NotFountByBarcode, miscItemResult.Barcode));
                }
            }
            else {
                await QuickAddItem(model);
            }
        }

        /// <summary>
        /// Runs only for an unsaved order (no Id) of type PointOfSale when the company setting to
        /// include sale returns in the total is on. The server's balance then decides whether the
        /// balance may be paid out only through a gift card payment.
        /// </summary>
        public async Task UpdateCustomerBalance(bool loadFreePayments = false) {
            if (!Id.HasValue && _companySettingsProvider.Get().Result.POSIncludeSaleReturnToTotal && Model.SaleOrderType == SaleOrderType.PointOfSale) {
                var result = await _customerService.GetCustomerBalanceForPos(SelectedCustomer?.Id);
                ShowShippingPayment = result.IsOnlyGiftCardPaymentRequired;
                if (ShowShippingPayment) {
                    PaymentViewModel.CustomersMoneyForPayment = result.Total;
                    IBasePaymentElementViewModel giftCardPayment = null;
                    if (PaymentViewModel.Payments.Count == 0) {
                        // With no payments yet, a gift card payment view model is resolved from
                        // the container. It is not given an amount here.
                        giftCardPayment = DependencyLocatorBase.DependencyContainer.Resolve<PaymentGiftCardViewModel>();
                    }
                    else {
                        // When several gift card payments exist, the loop keeps the last one.
                        foreach (var payment in PaymentViewModel.Payments) {
                            if (payment is IPaymentGiftCardViewModel) {
                                giftCardPayment = payment;
                            }
                        }

                        if (giftCardPayment is not null) {
                            // The gift card payment is disabled while free payments are being
                            // loaded, and its amount follows the balance only when the balance is
                            // positive.
                            giftCardPayment.IsEnabled = !loadFreePayments;
                            if (result.Total > 0) {
                                giftCardPayment.Amount = result.Total;
                                RefreshCanAddPayment();
                            }
                        }
                    }

                    // When free payments are loaded, a zero balance removes the gift card payment,
                    // and AddedPayments is cleared whether or not the balance is zero.
                    if (loadFreePayments && giftCardPayment is not null) {
                        if (result.Total == 0) {
                            PaymentViewModel.RemovePayment(giftCardPayment);
                        }
                        PaymentViewModel.AddedPayments.Clear();
                    }

                    OnTaxItemPropertyChanged();
                    RefreshSignatures();
                    IsAllowUpdate = true;

                    // Payments already exceed a zero balance, so nothing can be paid out.
                    // IsAllowUpdate is turned back off, and answering No unlocks the selected
                    // lines for editing. The method returns before EnableRequiredPaymentMethods
                    // changes.
                    if (this.PaymentViewModel.Total > 0 && result.Total == 0) {

                        var dlgResult = await _messageDialog.ShowAsync(
                            Resources.Dictionary.m_CanNotReturnMoneyBecausePaymentMoreThanCustomerBalance,
                            MessageType.Error,
                            MessageBoxButton.YesNo);

                        IsAllowUpdate = false;

                        if (dlgResult == MessageBoxResult.No) {
                            foreach (var item in OrderItems.Where(f => f.Selected).ToList()) {
                                SetPaymentLock(item, false);
                            }
                        }

                        return;
                    }

                    // For example, a balance of 25 enables the required payment methods and a
                    // balance of 0 disables them.
                    EnableRequiredPaymentMethods = result.Total > 0;
                }
                else {
                    ShowShippingPayment = false;
                }
            }
        }

        #endregion

        #region Order actions

        /// <summary>
        /// Adds a selling item to the order or increases an existing line. Gift cards, an explicit
        /// qty and the flags change how the line is matched and built. Closed orders (other than
        /// SubmittedPop), null items and locked items are rejected before anything changes.
        /// </summary>
        public async Task SelectItem(SellingItemModel value, IList<SaveGiftCardResultModel> giftCards = null,
            bool forceNewItem = false, bool skipRateAndQtyPopupPos = false, decimal? qty = null, bool skipFocusLogic = false, bool isBulkAdd = false, bool isMisc = false) {
            if (Model.Status.IsOpen() == false && Model.Status != SaleOrderStatus.SubmittedPop) {
                _messageDialog.Show(Dictionary.CannotAddAnyItemToProcessedPos, MessageType.Info);
                return;
            }

            if (value == null) {
                return;
            }

            if (value?.Locked == true) {
                return;
            }

            // A return whose tax item differs from the sale store's tax item shows the warning and
            // clears ReturnWarehouse. The item is still added afterwards.
            if (ReturnWarehouse != null && Warehouse != null && TaxItem?.Id != Warehouse?.TaxItem?.Id) {
                //changing Stores in return process when first item is allready scanned is not allowed
                _messageDialog.Show(string.Format(Resources.Dictionary.m_POSDifferentSaleAndReturnStoreMessage, ReturnWarehouse.Name, Warehouse?.Name), MessageType.Warning);
                ReturnWarehouse = null;
            }

            // The average refill amount of the scanned gift cards, with a missing refill counting
            // as 0. For example, refills of 50 and null give 25. It is null when there are no gift
            // cards.
            var amount = giftCards?.Average(x => x.RefillAmount ?? 0);

            // Quantity precedence is the explicit qty, then the number of gift cards, then
            // ItemQtyMultiplicator, then 1. In return mode the quantity is negated, so 3 becomes
            // -3.
            decimal currentQty = qty ?? giftCards?.Count ?? ItemQtyMultiplicator ?? 1m;
            decimal defaultValue = IsReturn ? -currentQty : currentQty;

            var companySettings = await _companySettingsProvider.Get();
            // The candidate for merging is the last line with the same item id that is not a
            // backorder and has the sign of the current mode. If that line carries gift cards, its
            // rate must also equal the average refill amount.
            PointOfSaleItemViewModel existingItem = OrderItems.LastOrDefault(x => x.ShortModel?.Id == value.Id &&
                                                                         x.AllocationType != AllocationType.Backorder &&
                                                                         (IsReturn
                                                                             ? x.Ordered < 0
                                                                             : x.Ordered > 0) &&
                                                                         (x.Model.GiftCards != null && x.Model.GiftCards.Any()
                                                                             ? x.Rate == amount
                                                                             : true));

            bool forceNewItemValue = forceNewItem;
            if (forceNewItem == false) {
                // Without gift cards, a new line is made when the item is flagged always-new, the
                // company does not increase quantity for the same item, no line matches, or
                // NextItemShouldIncrease is false. With gift cards, only GiftCardIncreaseQtyOnScan
                // and a match decide.
                if (giftCards == null || !giftCards.Any()) {
                    forceNewItemValue = value.AlwaysMakeNewOnPointOfSale || companySettings.POSIncreaseQTYForSameItemsAfterSearchOrScan == false ||
                                        existingItem == null || (NextItemShouldIncrease == false);
                }
                else {
                    forceNewItemValue = companySettings.GiftCardIncreaseQtyOnScan == false || existingItem == null;
                }
            }

            if (forceNewItemValue == false) {
                // The merge adds RuleQty when present, otherwise the default quantity. For
                // example, a line ordered at 2 scanned again with default 1 becomes 3. The line is
                // then moved to the end so the last-scanned line sits at the bottom.
                if (existingItem.Ordered == null) {
                    existingItem.Ordered = value.RuleQty ?? defaultValue;
                }
                else {
                    existingItem.Ordered += value.RuleQty ?? defaultValue;
                }

                var index = OrderItems.IndexOf(existingItem);
                if (index != OrderItems.Count - 1) {
                    OrderItems.Move(index, OrderItems.Count - 1);
                }
            }
            else {
                // A parts kit expands into one new line per item loaded for its group. A component
                // whose SetItem fails gets the default quantity but is not added. existingItem
                // ends as the last component built.
                if (value.Type == ItemType.PartsKit) {
                    var items = await _itemService.LoadGroupSellingItems((long)value.Id, SelectedCustomer?.Id, Warehouse?.Id);
                    foreach (SellingItemModel model in items) {
                        existingItem = AddNewEmptyOrderItem(false);
                        if (!await existingItem.SetItem(model, skipRateAndQtyPopupPos, value.RuleQty)) {
                            existingItem.Ordered = defaultValue;
                        }
                        else {
                            OrderItems.Add(existingItem);
                        }
                    }
                }
                else {
                    existingItem = AddNewEmptyOrderItem(false);
                    bool itemSet = await existingItem.SetItem(value, skipRateAndQtyPopupPos, value.RuleQty);
                    // Once a new line has been created, later scans of the same item may merge
                    // into it again.
                    if (!NextItemShouldIncrease) {
                        NextItemShouldIncrease = true;
                    }

                    // When SetItem fails, the line is never added and the method returns before
                    // totals, selection and focus are updated.
                    if (!itemSet) {
                        existingItem.Ordered = defaultValue;
                        return;
                    }
                    else {
                        // An explicit qty overrides whatever SetItem derived from RuleQty.
                        if (qty.HasValue) {
                            existingItem.Ordered = qty.Value;
                        }
                    }
                    
                    existingItem.Model.NotFoundReplacedToMisc = isMisc;
                    OrderItems.Add(existingItem);
                }

                // Unit-of-measure and line-discount checks run only when lines were added, not on
                // a merge.
                CheckUom();
                CheckOrderItemsDiscounts();
            }

            if (giftCards?.Count > 0) {
                // Gift card lines take the average refill as their rate. They get one "Gift Card
                // [Refill] #number" entry per card, listed after any existing primary description
                // text and separated by newlines.
                existingItem.Rate = amount;
                var itemDescriptions = giftCards
                    .Select(x => $"Gift Card {(x.IsReopen ? "[Refill]" : string.Empty)} #{x.GiftCard.Number}")
                    .ToList();

                if (!string.IsNullOrWhiteSpace(existingItem.PrimaryDescription?.Text)) {
                    itemDescriptions.Insert(0, existingItem.PrimaryDescription.Text);
                }

                existingItem.AddDescription(string.Join(Environment.NewLine, itemDescriptions));
            }

            // A freight item becomes a ship-order line only outside walk-in, delivery and pickup
            // modes, and only for a customer known to be non-anonymous. A null customer fails the
            // check.
            if(value.AdditionalInfo?.IsFreightItem == true && !IsWalkIn && !IsDelivery && !IsPickup) {
                if(SelectedCustomer?.IsAnonymous == false) {
                    existingItem.ActionType = PointOfSaleProcessingActionType.ShipOrder;
                }
            }

            CheckFreightItem(); // this should be made after UOM is assigned to item
            // On a merged line, the new gift cards are appended to those already stored. Otherwise
            // the line takes the given list, possibly null, and SaleGiftCardOrderItem follows
            // whether any cards remain.
            if (existingItem!.Model.GiftCards?.Count > 0) {
                existingItem.Model.GiftCards = existingItem.Model.GiftCards.Concat(giftCards).ToList();
            }
            else {
                existingItem.Model.GiftCards = giftCards;
            }
            existingItem.SaleGiftCardOrderItem = existingItem.Model.GiftCards?.Count > 0;
           
            PaymentPanel.RaiseCanExecuteChanged();
            ItemsSearch = string.Empty;
            SelectedItem = null;

            // Bulk adds skip totals, payment refresh and selection so the caller can do them once.
            // When the line is already selected, the selection is cleared first so that assigning
            // it again registers as a change.
            if (!isBulkAdd) {
                CalculateTotalAmount();
                RefreshCanAddPayment();

                if (SelectedOrderItem == existingItem) {
                    SelectedOrderItem = null;

                    // Allow UI time to update after removing selection
                    await Task.Delay(100);
                }

                // Update selection to newly added item
                SelectedOrderItem = existingItem;

                // The change is raised explicitly as well, for listeners that need it even when
                // the value is unchanged.
                RaisePropertyChanged(nameof(SelectedOrderItem));

            }

            if (!skipFocusLogic) {
                ResetFocus(true);
            }

            RaiseCanExecuteChanged();
        }

        public async Task Reset(bool skipNewModel, bool needVoid = false) {
            // With needVoid, the order held in Model is voided on the server with a fixed reason
            // before anything local is cleared. An unsaved model is sent with id 0.
            if (needVoid) {
                await _saleOrderService.VoidOrder(new ActionModel { ObjectId = Model.Id ?? 0, Action = OMS.Shared.Common.Enums.ActionsManager.ActionType.Void, Reason = "New Order from POS was created" });
            }

            var settings = await _companySettingsProvider.Get();

            PaymentPanel.PaymentViewModel.Reset();
            OrderItems.Clear();

            RefreshBarcodeCancellationTokenSource();

            await CloseCustomer(false);

            ClearNotes();
            // Id and Number are kept only when the current model will be reused.
            if (!skipNewModel) {
                Id = null;
                Number = null;
            }

            _savedCustomer = null;
            Customers = new ObservableRangeCollection<CustomerShortDto>();
            SelectedCustomer = null;
            ClearCustomerSearchQuery();
            ClearItemSearchQuery();

            // this will force recalculation by changing customer
            CustomerShortDto newCustomer = await _customerService.GetFirstAnonymousCustomer();
            await ChangeSelectedCustomer(newCustomer, false, true);
            CurrentCustomer = newCustomer;

            ResetFocus(false);

            // The current model is kept only when skipNewModel is set and it has a number.
            // Otherwise a new empty PointOfSale order is fetched from the server.
            if (skipNewModel && string.IsNullOrEmpty(this.Number)) {
                skipNewModel = false;
            }

            Model = skipNewModel
                ? Model
                : await _saleOrderService.GetNewEmptyOrderInfo(SaleOrderType.PointOfSale);
            // A missing shipment date on the model is filled with an empty OrderDateModel.
            Model.ShipmentDate ??= new OrderDateModel();
            OnAccountMode = false;

            // The company default tax item is applied only when no tax item is set and tax is
            // supported.
            if (TaxItem == null && settings.SupportTax) {
                TaxItem = settings.DefaultTaxItem;
            }

            SalesOrderDate = DateTime.Now;
            // The ship date is either the order date or tomorrow, depending on the company
            // setting.
            ShipmentDate.Date = settings.POSShipDateEqualOrderDate ? SalesOrderDate : DateTime.Now.AddDays(1);
            ItemsSearch = null;
            CanSaveWithoutPayment = settings.ProcessPOSWithoutPayment;
            NotNeedSalesRep = !settings.EmptyRequiredSalesRepOnPOS;
            LinkItemDescriptionToCustomer = settings.LinkItemDescriptionToCustomer;
            CompanySettingsAllocationType = settings.DefaultAllocationType;
            CompanyRequiresCustomerPo = settings.SaleOrderCustomerPoRequired;
            SupportTax = settings.SupportTax;
            DontAutomaticallyAllocateFromStorageLocation = settings.DontAutomaticallyAllocateFromStorageLocation;
            SupportConsignment = settings.CustomerConsignment;
            // Drop ship is offered only when both drop ship and drop ship on POS are enabled.
            SupportDropShip = settings.DropShip && settings.SupportDropshipOnPos;
            DoNotRecalculateQtyAfterUnitPerCaseUpdated = settings.SaleOrderShipOrderDoNotRecalculateQtyAfterUnitPerCaseUpdated;
            AllowAddDiscountWithAdminOverride = settings.SOAllowAddDiscountWithAdminOverride;
            // A warehouse with its own default action (anything but None) overrides the company's
            // default action and skip flag.
            if (Warehouse != null && Warehouse.DefaultActionTypeOnPointOfSale != PointOfSaleProcessingActionType.None) {
                PointOfSaleSkipDefaultAction = Warehouse.PointOfSaleSkipDefaultAction;
                DefaultActionTypeOnPointOfSale = Warehouse.DefaultActionTypeOnPointOfSale;
            }
            else {
                PointOfSaleSkipDefaultAction = settings.PointOfSaleSkipDefaultAction;
                DefaultActionTypeOnPointOfSale = settings.DefaultActionTypeOnPointOfSale;
            }

            ExcludeWarehouseTypeStores = !settings.ShowWarehouseTypeStoreInStoreDropdown;
            ExcludeSalesTypeInAllocationStores = !settings.ShowSalesTypeStoreInAllocationStoreDropdown;
            DiscountCampaign = null;
            DiscountCampaignSkipped = false;
            IsDropShip = false;
            IsCreatePoRequest = false;
            IsPickup = false;
            IsDelivery = false;
            IsWalkIn = false;
            HasUom = false;
            HasOrderItemsDiscounts = false;
            ShowTax = settings.SupportTax;

            // A forced drop ship mode takes precedence. Otherwise the default action is checked
            // unless it is set to be skipped.
            if (settings.ForceSaleOrderDropshipMode) {
                IsDropShip = settings.ForceSaleOrderDropshipMode;
            }
            else if (!PointOfSaleSkipDefaultAction) {
                await CheckActionAsync();
            }

            // The user's default warehouse is loaded only when none is set. An existing warehouse
            // has its info refreshed instead.
            if (Warehouse == null) {
                Warehouse = await _warehouseService.GetDefaultByUser();
            }
            else {
                await UpdateWarehouseInfo();
            }

            // The anonymous customer is set again after the model, settings and warehouse are in
            // place.
            await SetCustomer(newCustomer, false);

            IsAllowUpdate = true;
            PosParentViewModel.CanOpenKiosk = true;
            IsReturn = false;

            ColumnSelector.Refresh();
            _shippingAddressHasChanges = false;
            PosParentViewModel?.KioskViewModel?.Reset();
        }

        public void RecalculateDiscount() {
            //if discount amount not empty and user open Edit PO like Delivery or Pickup
            //if we executed DiscountCommand CalculateTotalAmount will call DiscountCommand in method and it is wrong recalculating
            //that's  why execute it direct (it's faster at the same time)
            if (DiscountRate != null) {
                // The discount manager derives DiscountAmount from the discount rate and the
                // current SubTotal. With no rate, DiscountAmount keeps its value.
                var result = _discountManager.ApplyDiscount(new ApplyDiscountModel {
                    Rate = DiscountRate.Value,
                    OriginalAmount = SubTotal
                });
                DiscountAmount = result.DiscountAmount;
            }
        }

        private bool _showShippingPayment;

        /// <summary>
        /// Set by UpdateCustomerBalance when the customer's balance may be paid out only through a
        /// gift card payment.
        /// </summary>
        public bool ShowShippingPayment { get => _showShippingPayment; set => SetProperty(() => ShowShippingPayment, ref _showShippingPayment, value); }

        private bool _enableRequiredPaymentMethods;

        /// <summary>
        /// Whether the payment methods the customer's balance requires are offered (a positive
        /// balance).
        /// </summary>
        public bool EnableRequiredPaymentMethods { get => _enableRequiredPaymentMethods; set => SetProperty(() => EnableRequiredPaymentMethods, ref _enableRequiredPaymentMethods, value); }

        /// <summary>
        /// The payment editor of the order's payment panel; null until the panel is set.
        /// </summary>
        public IPaymentViewModel PaymentViewModel => PaymentPanel?.PaymentViewModel;

        /// <summary>
        /// A payment amount that counts in the totals changed: the order's totals are calculated again.
        /// </summary>
        private void OnTaxItemPropertyChanged() => CalculateTotalAmount();

        /// <summary>
        /// The payment parts changed: the panel's payment commands, and the card parts' signatures
        /// they ask for, are evaluated again.
        /// </summary>
        private void RefreshSignatures() => PaymentPanel?.RaiseCanExecuteChanged();

        /// <summary>
        /// Locks or unlocks the line for editing while a payment stands on it.
        /// </summary>
        private void SetPaymentLock(PointOfSaleItemViewModel item, bool isLocked) => item.IsEdit = !isLocked;

        /// <summary>
        /// Blocks on the settings task each time it is read.
        /// </summary>
        private bool CompanyHasBarcodeForOrders => _companySettingsProvider.Get().Result.CompanyHasBarcodeForOrders;

        private PosInitialState _posInitialState;

        /// <summary>
        /// The order's pick state as last taken from the model.
        /// </summary>
        private PosInitialState _initialPosState => _posInitialState ??= new PosInitialState(() => Model);

        /// <summary>
        /// Prints the pick ticket of the order the given lines belong to; the barcode streams already
        /// requested are shared through barcodeTasks.
        /// </summary>
        private async Task PrintPickTicketsStarted(IList<PointOfSaleItemViewModel> items, Dictionary<string, Task<Stream>> barcodeTasks) {
            // Nothing is printed for an unsaved order or an empty line list. Otherwise the ticket
            // is printed for the whole order by its id.
            if (Model?.Id == null || items.Count == 0) {
                return;
            }

            await _pointOfSalePrintManager.PrintPickTicket(Model.Id.Value);
        }

        /// <summary>
        /// Works on lines allocated from stock that are not yet tied to a build-to-pick item. The
        /// server pick order is created only when PickAndHold is requested; otherwise the result is
        /// a failure, so the method returns false.
        /// </summary>
        public async Task<bool> CreatePickOrder(IList<OrderPrintDialogTypes> createTypes, IList<OrderPrintDialogTypes> printTypes) {
            var selectedItem = OrderItems.Where(x => x.BuildToPickItem is null && x.ActionType == PointOfSaleProcessingActionType.AllocateFromStock).ToList();

            var result = (createTypes.Any(x => x == OrderPrintDialogTypes.PickAndHold)) ? await _saleOrderService.CreatePickOrder(Model.Id ?? 0,
                selectedItem.Select(x => x.Model.Id ?? 0).ToList(),
                Model.EmailTrackerUID) : new ActionResult<TrackOrderPickResult> {
                IsSuccess = false
            };
            bool orderContainsDropship = selectedItem.Any(x => x.DropShipItem is not null);
            bool canCreatePickOrder = CanCreatePickOrder(selectedItem.Select(x => x.Model).ToList());

            // The remaining steps run only when the company uses barcodes for orders, a selected
            // line is drop ship and the lines allow a pick order.
            if (CompanyHasBarcodeForOrders && orderContainsDropship && canCreatePickOrder) {
                var barcodeTasks = new Dictionary<string, Task<Stream>>();

                // A successful result with barcode information copies the tracker id and status
                // name into the model and refreshes the stored pick state.
                if (result.IsSuccess && result.Result.BarcodeInformation != null) {
                    Model.EmailTrackerUID = result.Result.EmailTrackerUID;
                    Model.OrderStatusTypeName = result.Result.SaleOrderStatusTypeName;
                    _initialPosState.UpdateFromSource?.Invoke();
                }

                // A print requested among the create types is started without waiting. One among
                // the print types is awaited. If both lists contain it, the ticket is requested
                // twice.
                if (createTypes.Any(x => x == OrderPrintDialogTypes.PrintPickTicket)) {
                    var _ = PrintPickTicketsStarted(selectedItem, barcodeTasks);
                }

                if (printTypes.Any(x => x == OrderPrintDialogTypes.PrintPickTicket)) {
                    await PrintPickTicketsStarted(selectedItem, barcodeTasks);
                }
            }

            return result.IsSuccess;
        }

        #endregion

        #endregion
    }
}
