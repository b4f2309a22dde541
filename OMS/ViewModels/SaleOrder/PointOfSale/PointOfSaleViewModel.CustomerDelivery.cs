/*
 * Switches a point-of-sale order to or from delivery, and applies a newly chosen customer to the
 * order. SetIsDelivery makes delivery exclusive of drop-ship, walk-in and pickup. It points each
 * selected non-return item at the default delivery warehouse and may refresh available quantities.
 * HandleCustomerSelectedChanged loads company settings and the customer's additional info. It then
 * copies addresses, payment term, consignment, PO requirement, tax, sales rep, credit payments,
 * hold status and optionally a new number into the order. Both methods write some backing fields
 * directly and raise the matching change notifications themselves.
 */
using OMS.Models.Shared.Dictionaries.SaleRep;
using System.Linq.Expressions;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Core.Base;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.SaleOrders;
using OMS.Managers;
using OMS.Models.Schedule;
using OMS.Models.Shared.Customer;
using OMS.Resources;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Discount;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ISaleOrderViewModel, IQuickSaveOrderViewModel, ICalculateOrderTotal
{
    public async Task SetIsDelivery(bool value, bool runCheckShippingAddressAndShowDialogIfNeed)
    {
        // SetProperty returns false when the value is unchanged, so nothing below runs: items,
        // mode flags, the address check and the freight check are all skipped.
        if (!SetProperty(() => IsDelivery, ref _isDelivery, value)) return;

        // Set only when at least one item gets a non-null default delivery warehouse; it decides
        // whether quantities are refreshed.
        var haveDeliveryItems = false;

        foreach (var item in GetSelectedItems())
        {
            // Return lines keep their action type, allocation and warehouse.
            if (item.IsItemReturn) continue;

            // When delivery is turned off, items are left as they are; only the mode flags below
            // are cleared.
            if (value)
            {
                item.ActionType = PointOfSaleProcessingActionType.Delivery;

                // Example: the order is not creating a PO request and the item cannot, so it gets
                // AllocateOnHand. If either is true, it gets AllocateOnHandAndMake and
                // AllQtyIsAvaliable is reset to false.
                if (!IsCreatePoRequest && !item.CanCreatePoRequest)
                {
                    item.AllocationType = AllocationType.AllocateOnHand;
                }
                else
                {
                    item.AllocationType = AllocationType.AllocateOnHandAndMake;
                    item.AllQtyIsAvaliable = false;
                }

                item.SetDropShip(false);

                // This is null when Warehouse is null or has no default delivery warehouse; such
                // an item does not count as a delivery item.
                item.SelectedWarehouse = Warehouse?.DefaultDeliveryWarehouse;

                if (item.SelectedWarehouse is not null)
                    haveDeliveryItems = true;
            }
        }

        // These backing fields are cleared whether delivery is turned on or off, bypassing their
        // setters. Their change notifications are raised below.
        _isDropShip = false;
        _isWalkIn = false;
        _isPickup = false;
        Model.RequestDelivery = false;

        if (haveDeliveryItems)
        {
            // If CheckOtherStores is already on, quantities are refreshed without awaiting.
            // Otherwise the flag is switched on instead of calling the refresh directly.
            if (CheckOtherStores)
            {
                UpdateAvailableQuantities(true).Forget();
            }
            else
            {
                CheckOtherStores = true;
            }
        }

        RaisePropertyChanged(() => RequestDelivery);
        RaisePropertyChanged(() => IsDropShip);
        RaisePropertyChanged(() => ShowRequestDelivery);
        RaisePropertyChanged(() => IsWalkIn);
        RaisePropertyChanged(() => IsPickup);
        RaisePropertyChanged(() => ValidShipToAddress);

        // Runs only when delivery is turned on and the caller asks for it. It is awaited so the
        // freight check runs after any dialog closes.
        if (value && runCheckShippingAddressAndShowDialogIfNeed)
        {
            await CheckShippingAddressAndShowDialogIfNeed();
        }

        CheckFreightItem();
    }

    public async Task HandleCustomerSelectedChanged(
        CustomerShortDto customer,
        bool copyAddresses, bool generateNumber)
    {
        // Settings are loaded before the null check because the number generation below needs them
        // even without a customer.
        var companySettings = await _companySettingsProvider.Get();
        if (customer != null)
        {
            IsAnonymous = customer.IsAnonymous;
            // Anonymous customers cannot use delivery or pickup; these go through the public
            // setters.
            if (customer.IsAnonymous)
            {
                IsDelivery = false;
                IsPickup = false;
            }

            // The loaded info is stored on the passed customer object, so a later call with the
            // same object skips the load.
            if (customer.AdditionalInfo is null)
            {
                customer.AdditionalInfo = await _customerService.LoadAdditionalInfo(new LoadCustomerAdditionalInfoModel { Id = customer.Id, LoadSpecialOrdersCounter = true });
            }

            RaisePropertyChanged(() => OpenSpecialOrdersCount);
            CreditLimit = customer.AdditionalInfo?.CreditLimit;

            var additionalInfo = customer.AdditionalInfo;

            if (copyAddresses)
            {
                if (!companySettings.DoNotPreFillDefaultShippingAddress)
                {
                    // When the customer name is hidden, the ship-to name comes from the default
                    // shipping address itself; otherwise it is the company name.
                    var name = HideCustomerNameOnShipToAddress
                        ? additionalInfo.DefaultShippingAddressModel?.Name
                        : customer?.CompanyName;

                    OrderShippingAddress = _addressMapper.Map(additionalInfo.DefaultShippingAddressModel,
                        additionalInfo.DefaultShippingAddressModel?.Phone,
                        additionalInfo.DefaultShippingAddressModel?.Phone2,
                        name,
                        AddressType.ShippingAddress);
                    // Shipping is prefilled only when the company setting allows it, but the
                    // billing address below is always copied when copyAddresses is true.
                    ShippingAddress = AddressHelper.FormatOrderAddressEx(OrderShippingAddress, HideCustomerNameOnShipToAddress);
                }

                OrderBillingAddress = _addressMapper.Map(additionalInfo.BillingAddress, customer?.Name, AddressType.Billing);
                BillingAddress = OrderBillingAddress.FormattedAddress;
                // "\r\n" is replaced first so it becomes one space, not two. Example: "1 Main
                // St\r\nTown" becomes "1 Main St Town".
                OneRowBillingAddress = BillingAddress.Replace("\r\n", " ")
                    .Replace("\r", " ")
                    .Replace("\n", " ");

                Model.AddressModel = additionalInfo?.DefaultShippingAddressModel;
            }

            CurrentCustomer = customer;

            Model.PaymentTerm = SelectedCustomer?.AdditionalInfo?.PaymentTerm;
            Model.BuyerName = SelectedCustomer?.Name;

            RaisePropertyChanged(() => PaymentTerm);
            // set consignment for each item
            if (companySettings.CustomerConsignment)
            {
                foreach (var item in OrderItems)
                {
                    // With company consignment on, every order item takes the customer's
                    // consignment flag.
                    item.Consignment = CurrentCustomer.AdditionalInfo.Consignment;
                }
            }
            // Written to the backing field, so notification and validation are raised manually.
            _selectedCustomer = CurrentCustomer;
            RaisePropertyChanged(() => SelectedCustomer);
            Validate(() => SelectedCustomer);


            // A PO is required only for an unsaved order (no Model Id). Example: an existing order
            // yields false even if the customer requires a PO.
            _customerRequiresCustomerPo =
                Model?.Id == null && (customer.RequireCustomerPo || customer.AdditionalInfo?.RequireCustomerPo == true);
            RaiseCustomerPoRequirementChanged();
            Validate(() => CustomerPO);
            ValidateInfoPanel();
            // The uniqueness check is started without awaiting.
            ValidateCustomerPOUnique().Forget();

            UpdateTaxByCustomer();

            RefreshCanAddPayment();

            RaisePropertyChanged(() => SelectedShippingAddress);
            RaiseCanExecuteChanged();

            PosParentViewModel?.RaiseCanExecuteChanged();
        }

        // This block runs even without a customer. Example: the customer has no rep,
        // NotNeedSalesRep is false and a default exists, so SalesRepresentative is cleared to
        // null.
        if (CurrentCustomer?.AdditionalInfo?.SalesRepresentative != null || SalesRepresentativeDefaultModel != null)
        {
            SalesRepresentative = CurrentCustomer?.AdditionalInfo?.SalesRepresentative ??
                (NotNeedSalesRep ? SalesRepresentativeDefaultModel : null);
        }

        // A null customer leaves the panel without an owner id.
        PaymentPanel.UserType = UserType.Customer;
        PaymentPanel.OwnerId = customer?.Id;

        await PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.ReloadData(customer?.Id, UserType.Customer, customer?.IsAnonymous == true);
        PaymentPanel.RaiseCanExecuteChanged();


        await _saleOrderHoldOnManager.GetCustomerHoldOn(false);
        // With no hold-on info the status is None. With info, only a new, unprocessed order gets
        // AutoHoldFromAccounting for a nonzero reason; otherwise the status is left unchanged.
        if (CustomerHoldOnInfo == null)
            HoldOnStatus = HoldOnStatus.None;
        else if (SalesOrderStatus.IsNotProcessed() && IsNewSaleOrder)
            HoldOnStatus = CustomerHoldOnInfo?.HoldOnReason != 0 ? HoldOnStatus.AutoHoldFromAccounting : HoldOnStatus.None;

        // A quote gets a Quote-state number, anything else a SalesOrder one. The current Number is
        // passed along.
        if (generateNumber && !companySettings.NeverUpdateSoNumberOnCustomerChange)
        {
            Number = await _customerService.GenerateNumber(BusinessObjectType.SaleOrder,
                                                          SalesOrderStatus == SaleOrderStatus.Quote ? BusinessObjectState.Quote : BusinessObjectState.SalesOrder,
                                                          null,
                                                          CurrentCustomer?.Id,
                                                          Number,
                                                          null);
        }

        PosParentViewModel.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// The order's sales representative.
    /// </summary>
    public SalesRepresentativeDto SalesRepresentative
    {
        // The value lives on Model; the getter returns null when Model is null.
        get => Model?.SalesRepresentative;
        set => SetProperty(() => SalesRepresentative, () => Model.SalesRepresentative, Model, value);
    }
}
