/*
 * Runs the lifecycle of a point-of-sale order tab: start-up from view parameters and services,
 * messenger subscriptions and their teardown, switching the customer, order and line discounts,
 * quick saves, and clearing the form for the next sale. InitViewParamsInternal reads Id and Ids,
 * and InitializeInternal later hands them to the init manager, while AttachEvents and
 * DestroyInternal register and unregister the same four messenger events and the login handler.
 * QuickSave saves through SaveInternal, may open the seal dialog when the order is fully paid, and
 * then runs the post-processing actions. ClearForm runs those same actions in clearing mode, logs
 * the clean, and resets the customer, order fields, lines, payments and scan cache. Customer
 * changes go through SetCustomerInternal, which refreshes tax, totals, balance and hold-on state
 * in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Utils;
using Nest;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder;
using OMS.Remote.Services;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.PriceLevels;
using SimpleInjector;
using OMS.View.Core.Extensions;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.UserControls.Orders.SaleOrder.MirrorScreen;
using OMS.View.Core.Windows.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.Domain.Models.Item;
using OMS.Utils;
using OMS.Core.Helpers;
using Microsoft.VisualStudio.Threading;
using DevExpress.Xpf.Core;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models.Address;
using OMS.ViewModels.SaleOrder.PointOfSale.Managers;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using System.Collections.Concurrent;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    /// <summary>
    /// Pivot ViewModel for POS
    /// </summary>
    public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>,
        ICustomerPaymentBasedViewModel
    {
        /// <summary>
        /// Adds the selling item by using selected search item
        /// </summary>
        /// <param name="item"></param>
        private async Task AddSellingItem(SellingItemModel item)
        {
            // Only the Id of the picked search item is used; the line is reloaded with the current
            // customer, warehouses and storage-location setting, so prices and availability match
            // this order. A search item with no Id asks the service for id 0.
            SellingItemModel sellingItemModel = await _itemService.LoadSingleSellingItemById(
                new LoadSellingItemsByIdsModel()
                {
                    Ids = new List<long> { item.Id ?? 0 },
                    UomType = UnitOfMeasureBusinessObjectType.PointOfSale,
                    CustomerId = SelectedCustomer?.Id,
                    WarehouseId = Warehouse?.Id,
                    AllocationWarehouseId = AllocationWarehouse?.Id,
                    ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation
                }
            );

            // The reloaded model replaces SelectedItem, not the search item passed in.
            SelectedItem = sellingItemModel;
        }

        /// <summary>
        /// Changes the price level for every selected item
        /// </summary>
        /// <param name="priceLevelType"></param>
        public void SetPriceLevel(PriceLevelType priceLevelType, PointOfSaleItemViewModel currentItem)
        {
            // The row the user is editing is left out, so only the other checked rows are changed
            // here.
            List<PointOfSaleItemViewModel> selectedItems = OrderItems.Where(x => x.Selected && !x.Equals(currentItem)).ToList();
            // With no other checked rows there is nothing to apply, and the question is never
            // asked.
            if (selectedItems.Count <= 0)
            {
                return;
            }

            // Any answer other than Yes leaves every row as it was.
            if (_messageDialog.Show(Resources.Dictionary.m_doYouWantToChangePriceLevelForAllSelectedItems, MessageType.Question, MessageBoxButton.YesNo) !=
                MessageBoxResult.Yes)
            {
                return;
            }

            foreach (PointOfSaleItemViewModel item in selectedItems)
            {
                // A row with no rate for the chosen level type, or with no rates at all, receives
                // null from FirstOrDefault and is handed that null.
                PriceLevelRateViewModel availablePriceLevel = item.PriceLevelRates?.FirstOrDefault(x => x.PriceLevelType == priceLevelType);
                item.SetPriceLevelRate(availablePriceLevel);
            }
        }

        /// <summary>
        /// The order's TaxItem is replaced only when tax is supported and the customer carries a
        /// tax item; otherwise it keeps its current value.
        /// </summary>
        public void UpdateTaxByCustomer()
        {
            if (CurrentCustomer?.AdditionalInfo?.TaxItem != null && SupportTax)
            {
                TaxItem = CurrentCustomer?.AdditionalInfo?.TaxItem;
            }

            // Every row recomputes its tax code even when TaxItem did not change. The ToList
            // snapshot keeps the loop going if a row changes the collection.
            foreach (PointOfSaleItemViewModel saleOrderItemViewModel in OrderItems.ToList())
            {
                saleOrderItemViewModel.SetTaxCode();
            }
        }

        public void RecalculateWriteOffForItems()
        {
            // do nothing
        }

        public void WriteOffPaymentChanged()
        {
            // do nothing
        }

        /// <summary>
        /// Writes both fields directly instead of calling SetCustomer, so none of the customer
        /// change steps in this file run: no tax, total, balance or hold-on refresh.
        /// </summary>
        public void SetSelectedCustomer(CustomerShortDto customer)
        {
            _selectedCustomer = customer;
            // The same customer also becomes the saved previous customer, so a later switch has
            // this one to go back to.
            _savedCustomer = customer;
        }

        /// <summary>
        /// Saves all data of active tab
        /// </summary>
        public async Task<bool> QuickSave()
        {
            // If the server save fails or reports errors, nothing below runs, so no seal dialog
            // and no post-processing actions.
            if (!await SaveInternal())
            {
                return false;
            }

            OMS0100Data sealedPickUps = null;

            // The seal dialog opens only when the payment panel offers the immediate-with-seal
            // action, the order is not a pickup, edits are allowed, and payments cover the total
            // exactly. For example, Total 120 with 120 calculated gives 0 and opens it, while 100
            // paid gives 20 and skips it.
            if (PaymentPanel.HasPaymentAction(PointOfSalePaymentActionType.ImmediatelyProcessedOrderWithSeal)
                && !IsPickup && IsAllowUpdate && (Total - PaymentPanel.CalculatedPayments) == 0)
            {
                QSActionModel<OMS0100Data> editResult = await _navigationExplorer.ShowSaleOrderPickEditDialogForQS(false, ViewParams);

                // Only a valid result whose action is Sealed is kept; any other outcome leaves
                // sealedPickUps null.
                if (editResult.Valid && editResult.Action == QSActions.Sealed)
                {
                    sealedPickUps = editResult.Result;
                }
            }

            // False means not a clearing run, unlike ClearForm, which passes true. A failure here
            // returns false before the sealed pickups are stored.
            if (!(await _posPostProcessingActionManager.ExecuteActions(this, false)))
            {
                return false;
            }

            if (sealedPickUps != null)
            {
                // Stored only after the actions succeed, so a failed quick save never leaves
                // sealed pickups in ViewParams. ClearForm sets the key back to null.
                ViewParams.AddOrReplace("SealedPickUps", sealedPickUps);
            }

            return true;
        }

        /// <summary>
        /// When the tab sits inside a parent POS screen, the busy state goes to the parent so the
        /// whole screen waits; only a stand-alone instance uses the base wait.
        /// </summary>
        public override void Wait(bool state)
        {
            if (PosParentViewModel != null)
            {
                PosParentViewModel.Wait(state);
            }
            else
            {
                base.Wait(state);
            }
        }

        public void SetSelectedItemByIndex(int index)
        {
            // An index outside the list is ignored. With 3 rows, indexes 0 to 2 select a row and 3
            // or -1 do nothing.
            if (index < 0 || OrderItems.Count <= index)
            {
                return;
            }

            SelectedOrderItem = OrderItems[index];
        }

        /// <summary>
        /// Both focus models are first set to null so that setting a new model below is seen as a
        /// change even if the same field had focus before.
        /// </summary>
        public void ResetFocus(bool skipCustomer = false)
        {
            IsSelectCustomerFieldFocused = null;
            ScanItemFocusModel = null;

            // skipCustomer lets callers such as RemoveAllDiscounts keep the cursor off the
            // customer field even when that field is the default focus target.
            if (FocusCustomerByDefaultOnPOS && !skipCustomer)
            {
                IsSelectCustomerFieldFocused = new OMS.View.Core.Models.SetFocusModel { Focus = true };
            }
            else if (FocusItemSearchByDefaultOnPOS)
            {
                // If the customer field does not take focus, the scan-item field gets it, whether
                // or not item search is the configured default.
                ScanItemFocusModel = new OMS.View.Core.Models.SetFocusModel { Focus = true };
            }
            else
            {
                ScanItemFocusModel = new OMS.View.Core.Models.SetFocusModel { Focus = true };
            }
        }

        /// <summary>
        /// Returns true for non-return orders and for returns whose total is within the payments.
        /// Otherwise an administrator must confirm.
        /// </summary>
        public bool CanReturnMoreThanReceipt()
        {
            if (!IsReturn)
            {
                return true;
            }

            // For example, a return with Total 80 and payments of 100 passes, while Total 120
            // against 100 needs the admin dialog.
            if (Total <= PaymentPanel.PaymentViewModel.TotalPayments)
            {
                return true;
            }

            // The dialog reads the roles it accepts from ViewParams, so the admin role is put
            // there before the dialog opens.
            ViewParams["Permissions"] = new[] { UserRoles.Admin };
            DialogResult adminResult = _navigationExplorer.ShowAdminVerificationDialog();
            // The busy state is turned off after the modal dialog, whatever it returned.
            Wait(false);

            // A dialog closed without an answer gives a null Result, which counts as refusal just
            // as false does.
            if (adminResult.Result == null || !adminResult.Result.Value)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True as soon as one line is marked for pickup or delivery. An empty list or only walk-in
        /// lines gives false.
        /// </summary>
        public bool CanCreatePickOrder(IList<SaleOrderItemModel> orderItems)
        {
            if (orderItems.Any(x => x.PointOfSaleProcessingActionType == PointOfSaleProcessingActionType.Pickup ||
                                    x.PointOfSaleProcessingActionType == PointOfSaleProcessingActionType.Delivery))
            {
                return true;
            }

            return false;
        }

        public async Task UpdateMirrorScreenName()
        {
            // Looks through the open application windows for the first mirror screen window. Only
            // that one gets the new title.
            foreach (Window item in Application.Current.Windows)
            {
                if (item.GetType() == typeof(MirrorScreenWindow))
                {
                    // If the mirror window is not a BaseWindow, the search stops without changing
                    // any title.
                    if (!(item is BaseWindow window))
                    {
                        break;
                    }

                    // The name is fetched only once a mirror window is found; the method returns
                    // right after setting it, so later windows are not checked.
                    string name = await GetMirrorScreenName();
                    window.Title = name;
                    return;
                }
            }
        }

        public async Task CheckActionAsync()
        {
            // An anonymous customer always makes the order walk-in, and the configured default
            // action is not consulted.
            if (SelectedCustomer != null && SelectedCustomer.IsAnonymous)
            {
                IsWalkIn = true;
                return;
            }

            // Each default action type sets its own flag. Delivery goes through SetIsDelivery,
            // while pickup and walk-in are plain property sets. Any other default type leaves the
            // flags unchanged.
            if (DefaultActionTypeOnPointOfSale == PointOfSaleProcessingActionType.Delivery)
            {
                await SetIsDelivery(true, false);
            }
            else if (DefaultActionTypeOnPointOfSale == PointOfSaleProcessingActionType.Pickup)
            {
                IsPickup = true;
            }
            else if (DefaultActionTypeOnPointOfSale == PointOfSaleProcessingActionType.WalkIn)
            {
                IsWalkIn = true;
            }
        }

        /// <summary>
        /// Add new empty order item
        /// </summary>
        /// <param name="needAdd"></param>
        /// <returns></returns>
        protected override PointOfSaleItemViewModel AddNewEmptyOrderItemInternal(bool needAdd)
        {
            // Each line gets a fresh instance from the container, and its parent is set before
            // Initialize runs so initialization can reach this order.
            PointOfSaleItemViewModel orderItem = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleItemViewModel>();
            orderItem.ParentViewModel = this;
            // Initialization is not awaited, so the caller may get the line back before it has
            // finished loading.
            orderItem.Initialize().Forget();

            // With needAdd false the caller receives a line that is not yet in OrderItems and must
            // add it itself.
            if (needAdd)
            {
                OrderItems.Add(orderItem);
            }

            return orderItem;
        }

        /// <summary>
        /// Add a list of new empty order items
        /// </summary>
        /// <param name="list"></param>
        protected override void AddNewEmptyOrderItemInternal(IList<PointOfSaleItemViewModel> list)
        {
            // The first batch creates the collection from the list; later batches are appended
            // with AddRange.
            if (OrderItems == null)
            {
                OrderItems = new ObservableRangeCollection<PointOfSaleItemViewModel>(list);
            }
            else
            {
                OrderItems.AddRange(list);
            }
        }

        /// <summary>
        /// Initialize ViewModel internal
        /// </summary>
        /// <returns></returns>
        protected override async Task<bool> InitializeInternal()
        {
            // Base initialization is awaited first so the base order state exists before the POS
            // parts below use it.
            await base.InitializeInternal();

            // The kiosk stays unavailable until the init below completes. If any awaited step
            // throws, it remains disabled.
            PosParentViewModel.CanOpenKiosk = false;

            // the Customer Balance Panel and Order Items should be always be the first panel on entry for All Pos modules
            PosParentViewModel.SelectedTab = PointOfSaleTabMenu.OrderItems;

            // Labels are loaded into a new collection and a change is raised by hand, since the
            // field is assigned directly.
            _labels = new(await _labelService.GetAll());
            RaisePropertyChanged(() => Labels);

            // The customer payment panel is awaited, while the actions and special-order panels
            // start in the background and may still be loading when the init manager runs.
            await CustomerPaymentPanel.Initialize();
            SaleOrderActionsManagerPanelViewModel.Initialize().Forget();
            PosSpecialOrdersPanelViewModel.Initialize().Forget();

            // The init manager works with the Id and requested item ids that
            // InitViewParamsInternal reads from ViewParams.
            await _pointOfSaleInitManager.Init(this, Id, RequestedItemIds);

            // The kiosk is then allowed only when this order may be updated.
            PosParentViewModel.CanOpenKiosk = IsAllowUpdate;
            return true;
        }

        /// <summary>
        /// Initialize ViewModel internal view params
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            // A missing Id gives null, which is how a new, unsaved order arrives.
            Id = ViewParams.Get<long?>("Id");

            // Ids is read only when present, so otherwise RequestedItemIds keeps whatever value it
            // had.
            if (ViewParams.HasValue<long?[]>("Ids"))
            {
                RequestedItemIds = ViewParams.Get<long?[]>("Ids");
            }
        }

        protected override async Task<bool> InitColumnPicker()
        {
            // Builds the default grid columns by name. The lambdas passed with a column are
            // conditions evaluated later, and for some columns also a display name taken from form
            // builder settings, so they follow settings changes.
            List<ColumnSelectorItemViewModel> defaultColumns = new()
            {
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Description"),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Brand", show: true,
                                                                                                     () =>
                                                                                                     {
                                                                                                         // The brand column needs brands switched on and the
                                                                                                         // form builder setting to display it. A missing
                                                                                                         // SaleOrder or Brand setting makes the == true test
                                                                                                         // false.
                                                                                                         if (!UseBrands)
                                                                                                         {
                                                                                                             return false;
                                                                                                         }

                                                                                                         return _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?
                                                                                                                                           .Brand
                                                                                                                                           ?.DisplayOnUi ==
                                                                                                                true;
                                                                                                     },
                                                                                                     () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder
                                                                                                                                      ?.Brand?.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Unit Per Case", show: true,
                                                                                                     ShowUnitPerCaseColumn,
                                                                                                     () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Num. of Cases", show: true,
                                                                                                  ShowNumOfCasesColumn,
                                                                                                  () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("UoM", show: true, ShowUomColumn),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Rate", show: true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Discount", show: true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Tax", show: true,
                                                                                                    () => ShowTax),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Settings", show: true,
                                                                                                     () =>
                                                                                                   _securityManager.CurrentUser.Roles.Contains(
                                                                                                                                         UserRoles.PosItemSettings)),

                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Consignment", show: true,
                                                                                                     () => SupportConsignment),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Dropship", show: true,
                                                                                                     () => SupportDropShip),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Avail", show: true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Create PO Request", show: true,
                                                                                                     ShowCreatePoRequestColumn),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Action", true,
                                                                                                     () =>
                                                                                                   _securityManager.CurrentUser.Roles
                                                                                                   .Contains(UserRoles.PosItemAction))
            };

            // The default set is used under the PointOfSaleEdit key.
            return await ColumnSelector.Init(defaultColumns, "PointOfSaleEdit", true);
        }

        protected override void AttachEvents()
        {
            base.AttachEvents();

            // Each registration here has a matching Unregister in DestroyInternal; adding one
            // without the other leaves the messenger holding this view model after it is
            // destroyed.
            Messenger.Register<CashRegisterDto>(EventMessageTypes.CashRegisterSelected, SelectedCashRegister, this);
            // Customers picked from the e-commerce customer list and from the POS customer list
            // both go to CustomerSelected.
            Messenger.Register<long?>(EventMessageTypes.CustomerSelectedEcommerce, CustomerSelected, this);
            // The point-of-sale customer list sends the customer it picks under this name.
            Messenger.Register<long?>(EventMessageTypes.SELECT_CUSTOMER_FOR_SALE, CustomerSelected, this);
            Messenger.Register<bool>(EventMessageTypes.OfflineStatusChanged, OfflineStatusChanged, this);
            // The login handler refreshes order and payment dates; DestroyInternal removes it
            // again.
            _securityManager.LoggedInfoChanged.Add(LoggedInfoChanged);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            Messenger.Unregister(EventMessageTypes.CashRegisterSelected, this);
            Messenger.Unregister(EventMessageTypes.CustomerSelectedEcommerce, this);
            Messenger.Unregister(EventMessageTypes.SELECT_CUSTOMER_FOR_SALE, this);
            Messenger.Unregister(EventMessageTypes.OfflineStatusChanged, this);

            _securityManager.LoggedInfoChanged.Remove(LoggedInfoChanged);

            // The Saved handler is detached before Destroy, and the reference is set to null, so a
            // destroyed panel cannot call back into this view model.
            if (SaleOrderActionsManagerPanelViewModel != null)
            {
                SaleOrderActionsManagerPanelViewModel.Saved -= SaleOrderActionsManagerPanelViewModel_Saved;
                SaleOrderActionsManagerPanelViewModel.Destroy();
                SaleOrderActionsManagerPanelViewModel = null;
            }

            if (PosSpecialOrdersPanelViewModel != null)
            {
                PosSpecialOrdersPanelViewModel.Destroy();
                PosSpecialOrdersPanelViewModel = null;
            }

            // The print manager is disposed unconditionally, so this view model cannot print after
            // it is destroyed.
            _pointOfSalePrintManager.Dispose();
        }

        protected override void SelectedItemChanged()
        {
            // Exactly one row is marked as the current row, or none when SelectedOrderItem is null
            // or not in the list.
            foreach (PointOfSaleItemViewModel item in OrderItems)
            {
                item.IsRowSelected = item == SelectedOrderItem;
            }
        }

        protected override void OpenItem(BaseChildControl window)
        {
            // Nothing opens when no row is selected or the selected row has no id.
            long? orderItemId = GetSelectedItemId();

            if (orderItemId == null)
            {
                return;
            }

            // The quick item edit dialog reads the id to open from ViewParams["Id"].
            ViewParams["Id"] = orderItemId;
            _navigationExplorer.ShowQuickItemEdit();
        }

        /// <summary>
        /// After a login change the order date and payment date are set to the current time, so the
        /// new session does not keep the previous session's dates.
        /// </summary>
        private void LoggedInfoChanged(object sender, EventArgs e)
        {
            SalesOrderDate = DateTime.Now;

            // The payment date is only set once the payment panel and its view model exist.
            if (PaymentPanel?.PaymentViewModel != null)
            {
                PaymentPanel.PaymentViewModel.PaymentDate = DateTime.Now;
            }
        }

        private async Task<bool> CloseCustomer()
        {
            return await CloseCustomer(true);
        }

        /// <summary>
        /// CurrentCustomer is cleared first, and the selected customer is then reset to null with
        /// the given number option and without copying addresses.
        /// </summary>
        private async Task<bool> CloseCustomer(bool generateNumber)
        {
            CurrentCustomer = null;

            await ChangeSelectedCustomer(null, generateNumber, false);
            SelectedShippingAddress = null;

            // Totals are recalculated and the add-payment state refreshed because pricing and
            // balance depended on the removed customer.
            CalculateTotalAmount();

            RefreshCanAddPayment();
            return true;
        }

        /// <summary>
        ///     Clears the form
        /// </summary>
        /// <returns></returns>
        private async Task ClearForm()
        {
            // The post-processing actions run in clearing mode before anything is reset, so they
            // still see the old order.
            await _posPostProcessingActionManager.ExecuteActions(this, true);

            // The clean is logged while Id still holds the old order's id, since Id is set to null
            // further down.
            await _logActivityService.SaveLogActivity(new CreateLogActivityDto
            {
                BusinessObjectId = (long)BaseOrderBusinessObjectType.SaleOrderCart,
                LogActivityActionType = LogActivityActionType.Clean,
                OrderId = Id
            });

            // The customer is closed before the fields below are reset, and the closing runs
            // generate a new number.
            await CloseCustomer();

            CartType = SaleOrderCartType.PointOfSale;

            Id = null;
            IsNew = true;
            SelectedItem = null;
            // The setup is rebuilt with the default customer, replacing the one copied from the
            // previous customer.
            Setup = Setup.CreateWithDefaultCustomer();
            SelectedShippingAddress = null;
            BillTo = null;
            ShipVia = null;
            AllocationWarehouse = null;
            Warehouse = null;
            ShippingFee = 0;
            CcAuthorizationCode = null;
            // A new consignment order flag follows the consignment setting, so it starts true
            // whenever consignment is supported.
            IsNewConsignmentOrder = SupportConsignment;
            OrderType = PointOfSaleOrderType.Order;
            IsDelivery = false;
            IsBackOrder = false;
            IsPickup = false;
            IsWalkIn = false;
            IsOnline = false;
            IsBuyLater = false;
            CalculateShipByMarketplaceCart = string.Empty;
            BigCommerceOrderStatuses = null;
            Brand = null;
            Memo = null;
            PrivateMemo = null;

            // The Adyen shopper reference is cleared on the old model before the reference is
            // dropped, and the without-Adyen flag is only reset when there was a model.
            if (AdyenPaymentModel != null)
            {
                AdyenPaymentModel.ShopperReference = null;
                AdyenPaymentModel = null;
                WithoutAdyenPayment = false;
            }

            // The PayPal approval and authorization flags are switched off on the old request
            // before it is dropped.
            if (PayPalRequestModel != null)
            {
                PayPalRequestModel.Approved = false;
                PayPalRequestModel.Authorize = false;
                PayPalRequestModel = null;
            }

            DiscountRate = null;
            DiscountAmount = null;
            DiscountTaxable = false;
            DiscountCampaign = null;

            WithdrawnAmountAtCashRegister = 0M;
            PaymentAccount = null;

            SpecialOrderCode = null;

            ResetFocus();
            // The mirror screen title is refreshed in the background; ClearForm does not wait for
            // it.
            _ = UpdateMirrorScreenName();

            // Goods lines are cleared first and service lines after, so no lines are left.
            ClearOrderedItems();
            ClearServices();

            ResetCurrentSafe();

            // The order timer starts again for the new sale.
            TimeService.InitTime();
            StatusHistory = null;
            SalesOrderStatus = null;
            SalesOrderDate = DateTime.Now;
            SetWarehouseEnabled = false;
            Calculated = false;
            ConsumerInvoice = false;
            ProcessedInBackground = false;
            // The payment panel is reset to today with no payments, no calculated amount, no
            // write-off and no cash or check amount, so the next order starts unpaid.
            PaymentPanel.PaymentViewModel.PaymentDate = DateTime.Now;
            PaymentPanel.PaymentViewModel.RemovePayments();
            PaymentPanel.PaymentViewModel.CalculatedPayments = 0M;
            PaymentPanel.PaymentViewModel.WriteOffAmount = 0M;
            PaymentPanel.PaymentViewModel.CashAmount = null;
            PaymentPanel.PaymentViewModel.CheckAmount = null;

            ViewParams["SealedPickUps"] = null;

            // Clearing the Value also creates the cache if it has not been used yet; scans from
            // the old order cannot feed the new one.
            _scanCache.Value.Clear();
            SessionId = null;
            // Removing Ids and Id from ViewParams keeps a later start-up from reopening the old
            // order or its requested items.
            ViewParams?.RemoveParams("Ids", "Id");
        }

        private async Task SetCustomer(CustomerShortDto customer, bool generateNumber = true)
        {
            await SetCustomerInternal(customer, generateNumber);

            // A customer that requires a note opens the customer edit dialog straight after the
            // switch.
            if (CurrentCustomer?.RequiredCustomerNote ?? false)
            {
                await OpenCustomerEditDialogInternal(true);
            }
        }

        /// <summary>
        /// customer must not be null, since its carrier, shipping and template data are read
        /// directly. CloseCustomer clears the customer another way.
        /// </summary>
        private async Task SetCustomerInternal(CustomerShortDto customer, bool generateNumber = true, bool copyAddresses = true)
        {
            CustomerShortDto oldCustomer = CurrentCustomer;
            // Leaving an anonymous customer drops each line's old price rate.
            if (oldCustomer != null && IsCustomerAnonymous(oldCustomer))
            {
                OrderItems.ForEach(x => x.OldPriceRate = null);
            }

            // The outgoing customer is saved before the change so it can be restored later.
            SavePreviousCustomerInfo();

            await ChangeSelectedCustomer(customer, generateNumber, copyAddresses);
            Setup = new SaleOrderSetupViewModel(CurrentCustomer);
            CurrentCustomer = customer;
            SuitableTemplateTypes = CurrentCustomer.SuitableTemplateTypes;
            ShowStorageLocations = CurrentCustomer.HasStorageLocations;

            // A customer with its own carrier clears ShipVia; otherwise the current shipping
            // method stays.
            ShipVia = customer.ShippingCarrier == null ? ShipVia : null;
            AllocationWarehouse = AllocationWarehouse == null ? AllocationWarehouse : null;
            Warehouse = Warehouse == null ? Warehouse : null;

            if (copyAddresses)
            {
                // With addresses copied, the shipping fee is the customer's flat fee when it adds
                // to shipping cost, else 0. A flat fee of 7.50 gives 7.50, and a missing fee gives
                // 0.
                ShippingFee = customer.Shipping.AddToShippingCost ? (CurrentCustomer.Shipping?.FlatFeeShipping ?? 0) : 0;
                CurrentCustomer.FreeShipping = Setup.FreeShipping;
            }

            // Compares references, so selecting the same customer instance again skips the
            // discount campaign refresh and the extra recalculation. A new order still clears its
            // status history.
            if (oldCustomer != CurrentCustomer)
            {
                await OnCustomerShortChanged(CurrentCustomer);
                CalculateTotalAmount();
                await UpdateByDiscountCampaign();
                StatusHistory = null;
            }
            else if (IsNew)
            {
                StatusHistory = null;
            }

            // The default action is checked in the background, and only while the POS tab is the
            // one shown.
            if (IsActive)
            {
                CheckActionAsync().Forget();
            }

            UpdateTaxByCustomer();

            RefreshCanAddPayment();

            // Totals are recalculated after the tax codes change, so tax changes reach the total
            // before the balance is read.
            CalculateTotalAmount();

            await UpdateCustomerBalance();
            // The balance is awaited before the remaining balance is taken, so the payment panel
            // uses the new customer's figure.
            PaymentPanel.PaymentViewModel.CustomerBalance = GetPaymentsRemainBalance();

            await _saleOrderHoldOnManager.GetCustomerHoldOn(false);
        }

        /// <summary>
        /// When the payment total changes, the customer hold-on is checked again in the background
        /// and the commands re-evaluate whether they can run.
        /// </summary>
        private void TotalChanged(object sender, PaymentTotalChangedEventArgs model)
        {
            _saleOrderHoldOnManager.GetCustomerHoldOn(false).Forget();
            RaiseCanExecuteChanged();
        }

        private void ApplyDiscountToOrder()
        {
            // The dialog reads its start values from ViewParams: the subtotal and the current
            // order discount. Deleting is offered only when a discount rate is already set.
            ViewParams["DiscountPriceInitParam"] = new OMS.Domain.Models.Discount.DiscountPriceInitParam
            {
                IsView = false,
                Amount = SubTotal,
                CanDelete = DiscountRate.HasValue,
                DiscountAmount = DiscountAmount,
                DiscountRate = DiscountRate,
                DiscountTaxable = DiscountTaxable,
                BusinessObjectType = BusinessObjectType.SaleOrder
            };

            DialogResult result = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.SaleOrder);

            // Only a confirmed dialog that returned a discount result changes the order;
            // cancelling leaves the discount as it was.
            if (result.Result != null && result.Result.Value && result.HasOutputResult<DiscountPriceResult>())
            {
                DiscountPriceResult model = result.GetOutputResult<DiscountPriceResult>();
                // A delete or a rate of 0 clears the order discount entirely rather than storing a
                // zero discount.
                if (model.Delete || model.DiscountRate == 0M)
                {
                    DiscountAmount = null;
                    DiscountRate = null;
                    DiscountTaxable = false;
                }
                else
                {
                    DiscountAmount = model.DiscountAmount;
                    DiscountRate = model.DiscountRate;
                    DiscountTaxable = model.DiscountTaxable;
                }

                CalculateTotalAmount();
            }

            // DiscountInfo is raised even when the dialog was cancelled.
            RaisePropertyChanged(() => DiscountInfo);
        }

        #region Remove all discounts

        private bool CanRemoveAllDiscounts()
        {
            // An order-level discount is enough; otherwise the method looks for any line with a
            // discount amount or rate.
            if (DiscountRate != null || DiscountAmount != null)
            {
                return true;
            }

            if (OrderItems == null)
            {
                return false;
            }

            return OrderItems.Any(x => x.DiscountAmount != null || x.DiscountRate != null);
        }

        private void RemoveAllDiscounts()
        {
            // Only an explicit No stops here; with Yes/No buttons that leaves Yes to continue.
            if (_messageDialog.Show(
                        "Are you sure you want to delete all Discounts from the order?",
                        MessageType.Question,
                        MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            // An order-level discount is removed on its own: lines lose only their order-discount
            // flag and keep their own discounts. For example, an order at 10% with a line at 5 off
            // first loses only the 10%, CanRemoveAllDiscounts stays true because of the line, and
            // a second run clears the line.
            if (DiscountRate != null || DiscountAmount != null)
            {
                DiscountAmount = null;
                DiscountRate = null;
                DiscountTaxable = false;
                RaisePropertyChanged(() => DiscountInfo);
                foreach (PointOfSaleItemViewModel item in OrderItems)
                {
                    item.SetHasOrderDiscount(false);
                }
            }
            else
            {
                // Only discounted lines are touched, and the ToList snapshot lets each line be
                // changed during the loop. Each line recomputes its total after its discount is
                // cleared.
                foreach (PointOfSaleItemViewModel item in OrderItems.Where(x => x.DiscountAmount != null || x.DiscountRate != null).ToList())
                {
                    item.DiscountAmount = null;
                    item.DiscountRate = null;
                    item.DiscountTaxable = false;
                    item.IsDiscountApplied = false;
                    item.UpdateTotalAmount();
                }
            }

            // The discount campaign is dropped in both cases before the order total is
            // recalculated.
            DiscountCampaign = null;
            CalculateTotalAmount();
            // Focus goes back to item search and skips the customer field.
            ResetFocus(true);
        }

        #endregion

        #region ApplyDiscountToAllItems

        private bool CanOpenOrderDiscountDialog()
        {
            // No lines, or a single line that ignores discounts, leaves nothing to discount.
            if (OrderItems == null || OrderItems.Count == 0)
            {
                return false;
            }

            if (OrderItems.Count == 1 && OrderItems[0].IgnoreDiscount)
            {
                return false;
            }

            // The dialog is offered while at least one line has no rate or a zero rate. Two lines
            // at 10% and 15% give false.
            return OrderItems.Any(x => x.DiscountRate == null || x.DiscountRate == 0M);
        }

        #endregion

        #region Order state reset with the form

        /// <summary>
        /// The post-processing action manager runs after QuickSave in normal mode and at the start
        /// of ClearForm in clearing mode.
        /// </summary>
        private readonly PosPostProcessingActionManager _posPostProcessingActionManager;
        private readonly LogActivityService _logActivityService;

        /// <summary>
        /// Barcode lookups made while scanning the current order, by scanned value; cleared with
        /// the form.
        /// </summary>
        private readonly Lazy<ConcurrentDictionary<string, SellingItemModel>> _scanCache = new(() => new ConcurrentDictionary<string, SellingItemModel>());

        public SaleOrderCartType CartType { get; set; }

        /// <summary>
        /// Another name of IsNewSaleOrder: whether the order has not been saved yet.
        /// </summary>
        public bool IsNew
        {
            // Reads and writes go through IsNewSaleOrder on the model, and the change is raised
            // under that name, so bindings to IsNewSaleOrder update too.
            get => IsNewSaleOrder;
            set
            {
                // Without a Model the value is not stored, although the change notice is still
                // raised.
                if (Model != null)
                {
                    Model.IsNewSaleOrder = value;
                }

                RaisePropertyChanged(() => IsNewSaleOrder);
            }
        }

        /// <summary>
        /// The order settings taken over from the customer.
        /// </summary>
        public SaleOrderSetupViewModel Setup { get; set; } = new SaleOrderSetupViewModel(null);

        /// <summary>
        /// Another name of OrderBillingAddress.
        /// </summary>
        public OrderAddressDto BillTo
        {
            get => OrderBillingAddress;
            set => OrderBillingAddress = value;
        }

        /// <summary>
        /// Another name of ShippingMethod: how the order ships.
        /// </summary>
        public NameDto ShipVia
        {
            get => ShippingMethod;
            set => ShippingMethod = value;
        }

        /// <summary>
        /// These order fields are reset by ClearForm when the next sale starts.
        /// </summary>
        public decimal ShippingFee { get; set; }
        public string CcAuthorizationCode { get; set; }
        public bool IsNewConsignmentOrder { get; set; }
        public PointOfSaleOrderType OrderType { get; set; }
        public bool IsBackOrder { get; set; }
        public bool IsOnline { get; set; }
        public bool IsBuyLater { get; set; }
        public string CalculateShipByMarketplaceCart { get; set; }
        public IList<string> BigCommerceOrderStatuses { get; set; }
        public BrandDto Brand { get; set; }
        public string Memo { get; set; }
        public string PrivateMemo { get; set; }
        public AdyenPaymentModel AdyenPaymentModel { get; set; }
        public bool WithoutAdyenPayment { get; set; }
        public PayPalRequestModel PayPalRequestModel { get; set; }
        public decimal WithdrawnAmountAtCashRegister { get; set; }
        public ChartOfAccountShortInfoDto PaymentAccount { get; set; }
        public string SpecialOrderCode { get; set; }

        /// <summary>
        /// The safe the cash of the order goes to.
        /// </summary>
        public NameDto CurrentSafe { get; set; }

        /// <summary>
        /// When the current order was started.
        /// </summary>
        public OrderTimeService TimeService { get; } = new OrderTimeService();

        /// <summary>
        /// The statuses the order went through, oldest first.
        /// </summary>
        public IList<SaleOrderStatus> StatusHistory { get; set; }
        /// <summary>
        /// These flags and the session id are also cleared by ClearForm; the template types and
        /// storage-location flag below come from the customer in SetCustomerInternal.
        /// </summary>
        public bool SetWarehouseEnabled { get; set; }
        public bool Calculated { get; set; }
        public bool ConsumerInvoice { get; set; }
        public bool ProcessedInBackground { get; set; }
        public string SessionId { get; set; }
        public IList<EmailTemplateType> SuitableTemplateTypes { get; set; }
        public bool ShowStorageLocations { get; set; }

        /// <summary>
        /// Whether the order is the screen's current point-of-sale tab.
        /// </summary>
        public bool IsActive => PosParentViewModel?.SelectedTab == PointOfSaleTabMenu.PointOfSale;

        /// <summary>
        /// Saves the order as it stands (a quick save) and keeps the id and number the server
        /// gives it. Returns false when the server reports errors, which are shown.
        /// </summary>
        private async Task<bool> SaveInternal()
        {
            // The busy state is set before the call and is always turned off in finally, even when
            // the save throws.
            Wait(true);

            try
            {
                // Empty placeholder rows are not sent; only their models go to the server with the
                // order model.
                var items = OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();
                var result = await _saleOrderService.QuickSave(Model, items);

                // A null result is treated as a failed save and shows no message.
                if (result == null)
                {
                    return false;
                }

                // All server errors are shown together, one per line, and the order keeps its old
                // id and number.
                if (result.Errors?.Count > 0)
                {
                    _messageDialog.Show(string.Join(Environment.NewLine, result.Errors), MessageType.Error);
                    return false;
                }

                // The model and the view model both take the server's id, so a later save updates
                // this order rather than creating another.
                Model.Id = Id = result.SaleOrderId;
                Number = result.SaleOrderNumber;
                return true;
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Lines of ordered goods are removed; service lines stay until ClearServices.
        /// </summary>
        private void ClearOrderedItems()
        {
            // Lines whose short model is missing count as goods here and are removed too. The
            // ToList snapshot is needed because RemoveRange changes the collection being filtered.
            OrderItems?.RemoveRange(OrderItems.Where(x => x.ShortModel?.Type != ItemType.Service).ToList());
            SelectedOrderItem = default;
        }

        private void ClearServices()
        {
            // Removes only lines whose short model is a service, so ClearOrderedItems and this
            // method together leave no lines.
            OrderItems?.RemoveRange(OrderItems.Where(x => x.ShortModel?.Type == ItemType.Service).ToList());
        }

        private void ResetCurrentSafe()
        {
            CurrentSafe = null;
        }

        /// <summary>
        /// A null customer counts as not anonymous.
        /// </summary>
        private static bool IsCustomerAnonymous(CustomerShortDto customer) => customer?.IsAnonymous == true;

        /// <summary>
        /// Keeps the customer being replaced, so the order can return to it.
        /// </summary>
        private void SavePreviousCustomerInfo()
        {
            _savedCustomer = CurrentCustomer;
        }

        /// <summary>
        /// The customer's balance left once the payments of this order are taken from it; null
        /// while the balance is unknown.
        /// </summary>
        private decimal? GetPaymentsRemainBalance() => Balance - PaymentPanel?.PaymentViewModel?.TotalPayments;

        #endregion
    }
}
