/*
 * Returns the point-of-sale screen to a blank order, optionally voiding the current order first.
 * The company settings are fetched once and copied into view-model flags, so later steps in the
 * method can read them. Payment, items, notes, searches and the customer are cleared before the
 * anonymous customer and an order model are installed. The warehouse default action is chosen
 * before the drop-ship and default-action check, and the warehouse is settled before the customer
 * is applied.
 */
#region using Directives

using System;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;

#endregion

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, 
        ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IDiscountableOrderModel, IDiscountableOrder, IDiscountable,
        ISaleOrderViewModel, IBaseViewModel, IQuickSaveOrderViewModel, ICalculateOrderTotal
    {
        #region Methods

        /// <inheritdoc />
        public async Task FastResetAsync(bool needVoid, bool skipNewModel = false)
        {
            // Voiding needs the current model to have an Id, because it is read with a
            // null-forgiving access.
            if (needVoid)
            {
                await _saleOrderService.VoidOrder(new ActionModel
                {
                    ObjectId = Model.Id!.Value,
                    Action = ActionType.Void,
                    Reason = "New Order from POS was created"
                }).ConfigureAwait(true);
            }

            // These settings drive almost every flag below, so a later settings change only takes
            // effect on the next reset.
            var companySettings = await _companySettingsProvider.Get().ConfigureAwait(true);

            PaymentPanel.PaymentViewModel.Reset();
            OrderItems.Clear();
            RefreshBarcodeCancellationTokenSource();

            await CloseCustomer(false).ConfigureAwait(true);
            ClearNotes();

            // When skipNewModel is set, Id and Number are kept so the current order can be reused
            // further down.
            if (!skipNewModel)
            {
                Id = null;
                Number = null;
            }

            _savedCustomer = null;
            Customers = new ObservableRangeCollection<CustomerShortDto>();
            SelectedCustomer = null;
            ClearCustomerSearchQuery();
            ClearItemSearchQuery();

            // The first anonymous customer becomes the default, so the screen never stays without
            // a customer after a reset.
            var customer = await _customerService.GetFirstAnonymousCustomer().ConfigureAwait(true);
            await ChangeSelectedCustomer(customer, false, true).ConfigureAwait(true);

            CurrentCustomer = customer;
            ResetFocus(false);

            // Reuse only makes sense for an order that already has a number. If Number is empty, a
            // new empty order is loaded instead.
            if (skipNewModel && string.IsNullOrEmpty(Number))
                skipNewModel = false;

            var model = skipNewModel ? Model : await _saleOrderService.GetNewEmptyOrderInfo(SaleOrderType.PointOfSale, null, null).ConfigureAwait(true);
            // Makes sure the model has a shipment date object before it becomes the current model.
            model.ShipmentDate ??= new();
            Model = model;
            OnAccountMode = false;

            // An existing TaxItem is kept. The company default is applied only when none is set
            // and tax is supported.
            if (TaxItem is null && companySettings.SupportTax)
                TaxItem = companySettings.DefaultTaxItem;

            SalesOrderDate = DateTime.Now;
            // For example, an order placed today ships today when the setting is on, otherwise
            // tomorrow.
            ShipmentDate.Date = companySettings.POSShipDateEqualOrderDate ? SalesOrderDate : DateTime.Now.AddDays(1);
            ItemsSearch = null;
            CanSaveWithoutPayment = companySettings.ProcessPOSWithoutPayment;
            // Inverted: if the company requires the sales rep to be empty on POS, a sales rep is
            // needed.
            NotNeedSalesRep = !companySettings.EmptyRequiredSalesRepOnPOS;

            LinkItemDescriptionToCustomer = companySettings.LinkItemDescriptionToCustomer;
            CompanySettingsAllocationType = companySettings.DefaultAllocationType;
            CompanyRequiresCustomerPo = companySettings.SaleOrderCustomerPoRequired;
            SupportTax = companySettings.SupportTax;
            DontAutomaticallyAllocateFromStorageLocation = companySettings.DontAutomaticallyAllocateFromStorageLocation;
            SupportConsignment = companySettings.CustomerConsignment;
            SupportDropShip = companySettings.DropShip && companySettings.SupportDropshipOnPos;
            DoNotRecalculateQtyAfterUnitPerCaseUpdated = companySettings.SaleOrderShipOrderDoNotRecalculateQtyAfterUnitPerCaseUpdated;
            AllowAddDiscountWithAdminOverride = companySettings.SOAllowAddDiscountWithAdminOverride;
            // A warehouse overrides the company's default action only when its own action is not
            // None. With no warehouse, or with None, the company values apply.
            if (Warehouse is not null && Warehouse.DefaultActionTypeOnPointOfSale != PointOfSaleProcessingActionType.None)
            {
                PointOfSaleSkipDefaultAction = Warehouse.PointOfSaleSkipDefaultAction;
                DefaultActionTypeOnPointOfSale = Warehouse.DefaultActionTypeOnPointOfSale;
            }
            else
            {
                PointOfSaleSkipDefaultAction = companySettings.PointOfSaleSkipDefaultAction;
                DefaultActionTypeOnPointOfSale = companySettings.DefaultActionTypeOnPointOfSale;
            }

            // Both flags invert the company's "show" settings into "exclude" settings.
            ExcludeWarehouseTypeStores = !companySettings.ShowWarehouseTypeStoreInStoreDropdown;
            ExcludeSalesTypeInAllocationStores = !companySettings.ShowSalesTypeStoreInAllocationStoreDropdown;

            // Discounts
            DiscountCampaign = null;
            DiscountCampaignSkipped = false;

            // bool
            IsDropShip = false;
            IsCreatePoRequest = false;
            IsPickup = false;
            IsDelivery = false;
            IsWalkIn = false;
            HasUom = false;
            HasOrderItemsDiscounts = false;
            ShowTax = companySettings.SupportTax;

            // Forced drop-ship turns drop-ship on and skips the default-action check. Otherwise
            // the check runs unless the skip flag chosen above is set.
            if (companySettings.ForceSaleOrderDropshipMode)
            {
                IsDropShip = companySettings.ForceSaleOrderDropshipMode;
            }
            else if (!PointOfSaleSkipDefaultAction)
            {
                await CheckActionAsync().ConfigureAwait(true);
            }

            // With no warehouse, the user's default is loaded. An existing one is refreshed
            // instead.
            if (Warehouse is null)
            {
                Warehouse = await _warehouseService.GetDefaultByUser().ConfigureAwait(true);
            }
            else
            {
                await UpdateWarehouseInfo().ConfigureAwait(true);
            }

            // The customer is applied again after the warehouse is settled, with the same
            // anonymous customer chosen earlier.
            await SetCustomer(customer, false).ConfigureAwait(true);

            IsAllowUpdate = true;
            PosParentViewModel.CanOpenKiosk = true;
            IsReturn = false;
            ColumnSelector.Refresh();
            _shippingAddressHasChanges = false;

            // The kiosk is reset last, and only if the parent and its kiosk exist.
            PosParentViewModel?.KioskViewModel?.Reset();
        }

        #endregion
    }
}
