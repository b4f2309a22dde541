/*
 * Applies a newly chosen customer to the sale order being edited. An optional lock confirmation
 * runs first. Then the customer is written into the model, and if the value really changed, that
 * customer's defaults are pulled into the order: PO requirement, payment term, warehouse,
 * addresses, sales reps, hold state, prices, taxes, contact cards and payment owner.
 * _savedCustomer keeps the earlier customer; it is used to detect a real switch, to roll back when
 * the rate dialog is cancelled, and as the previous id for number generation. Awaited steps run in
 * order, so price and tax updates see the new customer, while several refreshes are
 * fire-and-forget.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Domain;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Settings;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Modules;
using OMS.Utils.Exceptions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Reports;
using OMS.Models.Shared.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.SaleRep;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel, ISaleOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        /// <summary>
        /// Setter logic behind SelectedCustomer. Any await inside can let another selection start,
        /// which is why the hold-load step below re-checks the customer id.
        /// </summary>
        private async Task SetSelectedCustomerAsync(CustomerShortDto value)
        {
            // The time selector is closed up front and is reopened near the end only when the
            // order still needs a shipping time prompt.
            TimeSelectorIsOpen = false;

            // The lock check is skipped during initialization, for anonymous customers, for a null
            // value and when the same customer id is selected again.
            if (IsInitialized && value is { Id: { } } && !value.IsAnonymous && value.Id != Model.Customer?.Id)
            {
                var confirm = await _saleOrderHoldOnManager.ConfirmLockedCustomerOnSelectAsync(value.Id!.Value);
                if (!confirm)
                {
                    // Model.Customer still holds the old customer here, so raising the change
                    // makes the bound control read it back and revert the selection.
                    RaisePropertyChanged(() => SelectedCustomer);

                    return;
                }
            }

            // Only the first non-null customer is stored, so _savedCustomer keeps the customer
            // from before this round of edits.
            if (Model.Customer != null && _savedCustomer == null)
            {
                _savedCustomer = Model.Customer;
            }

            // Compared by id, so selecting another instance of the same customer does not count as
            // a change. It is always false before initialization.
            bool customerChanged = IsInitialized && Model.Customer?.Id != value?.Id;

            var settings = await _companySettingsProvider.Get();

            bool updatePrice = false;

            // The callback is taken before the model is touched. It is invoked only if the user
            // cancels the rate dialog below.
            Action captureHold = customerChanged ? CaptureCustomerHold() : null;

            // Everything in this block runs only when SetProperty reports that Model.Customer was
            // actually replaced.
            if (SetProperty(() => SelectedCustomer, () => Model.Customer, Model, value))
            {
                RaisePropertyChanged(() => CustomerId);

                if (customerChanged)
                {
                    ClearPreviousCustomerHold();
                }

                if (SelectedCustomer != null)
                {
                    // AdditionalInfo is loaded on demand. Later steps read warehouse, addresses,
                    // payment term and consignment from it.
                    if (SelectedCustomer is { AdditionalInfo: null, Id: not null })
                    {
                        SelectedCustomer.AdditionalInfo = await _customerService.LoadAdditionalInfo(SelectedCustomer.Id.Value);
                    }

                    if (Model.IsNewSaleOrder)
                    {
                        // A new order requires a customer PO if either the customer or its
                        // additional info demands one.
                        UpdateCustomerPoRequirement(SelectedCustomer.RequireCustomerPo || (SelectedCustomer.AdditionalInfo?.RequireCustomerPo ?? false));
                    }
                    else if (customerChanged)
                    {
                        // An existing order keeps its PO requirement unless the customer changed,
                        // in which case the requirement is cleared.
                        ClearCustomerPoRequirement();
                    }

                    // The payment term is reset to the customer's default, and both
                    // manual-override flags are cleared, so earlier hand edits no longer win.
                    SetPaymentTermInternally(SelectedCustomer?.AdditionalInfo?.PaymentTerm);
                    Model.IsPaymentTermManualOverride = false;

                    if (ReceivesSaleOrderTerms && Model.OrderPaymentTermSettings != null)
                    {
                        Model.OrderPaymentTermSettings.IsManualOverride = false;
                    }

                    if (SelectedCustomer?.AdditionalInfo?.Warehouse != null)
                    {
                        Warehouse = SelectedCustomer?.AdditionalInfo?.Warehouse;
                    }

                    // With no additional info, ChargeCC falls back to false.
                    ChargeCC = SelectedCustomer?.AdditionalInfo?.ChargeCC ?? false;
                    BuyerName = SelectedCustomer?.Name;

                    if (CanEditEcommerceChannel)
                    {
                        ECommerceChannelId = SelectedCustomer?.AdditionalInfo?.EffectiveOrderingChannelId;
                    }

                    IsChanged = true;

                    if (settings.ShowExistingSalesOrderForCustomerOnSO)
                    {
                        // This is reached only with a non-null SelectedCustomer. The id is
                        // asserted non-null.
                        var openedSaleOrders = await _saleOrderService.GetOpenByCustomer(SelectedCustomer.Id!.Value);

                        if (openedSaleOrders.IsNotEmpty())
                        {
                            // The open orders are handed to the navigation view through ViewParams
                            // before ShowExistingSaleOrders is called.
                            ViewParams["InputModel"] = openedSaleOrders.Select(x => new SaleOrderShortDto
                            {
                                Id = x.Id,
                                Name = x.Number,
                                BusinessObjectType = BusinessObjectType.SaleOrder,
                                Status = x.SaleOrderStatus,
                                SalesOrderDate = x.SalesOrderDate,
                                ShipmentDate = x.ShipmentDate,
                                IsPartiallyInTransit = x.IsPartiallyInTransit
                            }).ToList();

                            _navigationExplorer.ShowExistingSaleOrders();
                        }
                    }

                    ValidateCustomerPOUnique().Forget();
                    UpdateTermsAndConditions().Forget();

                    // The price dialog is shown only when the customer differs from the saved one
                    // and the order has at least one non-empty item.
                    if (_savedCustomer?.Id != SelectedCustomer?.Id && OrderItems.Any(x => !x.IsEmptyItem))
                    {
                        // The dialog is skipped only when the order is processed and the previous
                        // customer was anonymous. In that case the saved customer is replaced
                        // without changing prices.
                        if (IsNotProcessed || _savedCustomer?.IsAnonymous != true)
                        {
                            await Task.Delay(50);

                            // The dialog has three results. Null means cancel. True or false
                            // becomes updatePrice, which decides whether prices are recalculated
                            // for the new customer.
                            bool? confirm = await ShowChangeCustomerWithRateDialog(_savedCustomer?.Name, SelectedCustomer.Name);

                            if (confirm is null)
                            {
                                // On cancel, the previous customer is restored into the model, the
                                // UI is refreshed and validated, and the captured hold callback
                                // runs. The rest of the method, including number generation, is
                                // skipped.
                                Model.Customer = _savedCustomer;
                                RaisePropertyChanged(() => SelectedCustomer);
                                Validate(() => SelectedCustomer);
                                captureHold?.Invoke();

                                return;
                            }

                            // After any non-cancel answer, existing payments are removed, because
                            // they belonged to the previous customer.
                            PaymentPanel.PaymentViewModel.RemovePayments();

                            updatePrice = confirm.Value;
                        }

                        _savedCustomer = SelectedCustomer;
                    }
                    else if (_savedCustomer == null && SelectedCustomer != null)
                    {
                        // The first customer ever set on the order always triggers a price update,
                        // with no dialog.
                        _savedCustomer = SelectedCustomer;
                        updatePrice = true;
                    }

                    // The consignment flag is copied to every non-empty item, but only on
                    // unprocessed, non-estimate orders with consignment enabled.
                    if (Model.Status.IsNotProcessed() &&
                        !IsEstimate && Model.ConsignmentSettings)
                    {
                        var orderItems = OrderItems.Where(x => !x.IsEmptyItem).ToList();

                        foreach (var date in orderItems)
                        {
                            date.Consignment = SelectedCustomer?.AdditionalInfo?.Consignment ?? false;
                        }
                    }

                    // The buyer name falls back to the incoming customer's name when BuyerName is
                    // null.
                    var buyerName = BuyerName ?? value?.Name;

                    if (!DoNotPreFillDefaultShippingAddress)
                    {
                        // When configured, the default ship-to address line replaces the buyer
                        // name as the name printed on the shipping address.
                        if (TakeCustomerNameFromShipTo && !HideCustomerNameOnShipToAddress &&
                            !string.IsNullOrEmpty(SelectedCustomer!.AdditionalInfo.DefaultShippingAddressModel?.Address))
                        {
                            buyerName = SelectedCustomer.AdditionalInfo.DefaultShippingAddressModel?.Address;
                        }

                        OrderShippingAddress = _addressMapper.Map(SelectedCustomer.AdditionalInfo.DefaultShippingAddressModel,
                            SelectedContactCardModel?.Phone,
                            SelectedContactCardModel?.Phone2,
                            buyerName,
                            AddressType.ShippingAddress);
                        FormattedShippingAddress = OMS.Shared.Common.Helpers.AddressHelper.FormatOrderAddressEx(OrderShippingAddress, HideCustomerNameOnShipToAddress);

                        if (SelectedCustomer.AdditionalInfo.DefaultShippingAddressModel != null)
                        {
                            ShippingZone = SelectedCustomer.AdditionalInfo.DefaultShippingAddressModel.Zone;
                        }
                    }

                    // The billing address uses BuyerName or the customer name, never the ship-to
                    // substitute chosen above.
                    OrderBillingAddress = _addressMapper.Map(SelectedCustomer.AdditionalInfo.BillingAddress, BuyerName ?? value?.Name, AddressType.Billing);
                    BillingAddress = OMS.Shared.Common.Helpers.AddressHelper.FormatOrderAddress(OrderBillingAddress);
                }

                RaisePropertyChanged(() => CanChangePaymentTerm);
                RaisePropertyChanged(() => CanChangeSalesRepresentative);
                RaisePropertyChanged(() => CanChangeСontact);
                RaisePropertyChanged(() => OrderShippingAddress);
                CheckIsRequiredAcknowledgement(null);

                TransactionPanel.Customer = SelectedCustomer;

                if (!settings.DoNotShowUserAsSalesRepOnSalesOrder)
                {
                    // A placeholder rep with a null Id is inserted at the top once. The null-Id
                    // check stops duplicates when the customer changes again.
                    if (SalesRepresentatives.FirstOrDefault(x => x.Id == null) is null)
                    {
                        SalesRepresentativeDefaultModel = new SalesRepresentativeDto
                        {
                            SalesRepInitial = Model.CreatedBy
                        };
                        SalesRepresentatives.Insert(0, SalesRepresentativeDefaultModel);
                    }
                }

                var saleRepDataModel = await _salesRepresentativeService
                        .LoadForSaleOrder(SelectedCustomer?.Id, _securityManager.CurrentUser.Id);

                SalesRepresentative = saleRepDataModel?.SalesRepresentative;

                // If the service returns no rep, the placeholder default is used instead. It may
                // itself be null when that setting is off.
                if (SalesRepresentative == null)
                {
                    SalesRepresentative = SalesRepresentativeDefaultModel;
                }

                // Alternative reps are replaced only when the service returns at least one. A null
                // list compares as false.
                if (saleRepDataModel?.AltSalesReps?.Count > 0)
                {
                    SelectedAltSalesReps = saleRepDataModel.AltSalesReps;
                }

                if (IsNotProcessed)
                {
                    // Unprocessed orders either prompt for a shipping time or, when the shipping
                    // address, shipment date and Info tab are valid, jump to the Requirements or
                    // Order Items tab.
                    if (SelectedCustomer != null && OrderDateSettings.PromptForShippingTime)
                    {
                        TimeSelectorIsOpen = true;
                    }
                    else
                    {
                        bool requirementsEnabled = ModulesViewModel?.EnabledModules?.Where(x => x == ModuleType.Requirements)?.Any() == true;
                        bool shippingValid = ValidateShippingAddress() &&
                                             Validate(() => ShipmentDate) == ValidationResult.Successful;

                        // The Requirements tab takes priority when the setting is on and the
                        // module is enabled. Otherwise Order Items is opened.
                        if (settings.SaleOrderOpenRequirementsPage && requirementsEnabled && shippingValid &&
                            !ValidationManager.HasGroupErrors("Info Tab"))
                        {
                            SelectMenu(OrderEditTabMenu.Requirements);
                        }
                        else if (shippingValid &&
                                 !ValidationManager.HasGroupErrors("Info Tab"))
                        {
                            SelectMenu(OrderEditTabMenu.OrderItems);
                        }
                    }
                }

                TransactionPanel.RefreshDataAsync(false).Forget();

                // The id is recorded before the hold load. If the await lets another customer be
                // selected, this call stops and leaves the remaining work to the newer call.
                var customerIdBeforeHoldLoad = SelectedCustomer?.Id;

                try
                {
                    // A failed hold request only raises a warning, and processing goes on with
                    // whatever CustomerHoldOnInfo holds.
                    await _saleOrderHoldOnManager.GetCustomerHoldOn(false);
                }
                catch (RequestException)
                {
                    _sendNotificationManager.Warning(Resources.Dictionary.m_customerHoldCheckFailed);
                }

                if (SelectedCustomer?.Id != customerIdBeforeHoldLoad)
                {
                    return;
                }

                if (SelectedCustomer?.Id != null)
                {
                    LoadHoldDetailAsync().Forget();
                    LoadContractLockState().Forget();
                }

                // Without hold info, holds are disabled. Otherwise, new or customer-changed
                // unprocessed orders go on hold when the hold reason is anything but None. Other
                // orders keep their current HoldOnStatus.
                if (CustomerHoldOnInfo is null)
                {
                    HoldOnStatus = HoldOnStatus.HoldDisabled;
                }
                else if (SalesOrderStatus.IsNotProcessed() && (IsNewSaleOrder || customerChanged))
                {
                    HoldOnStatus = CustomerHoldOnInfo is null || CustomerHoldOnInfo.HoldOnReason != CustomerHoldOnReason.None
                        ? HoldOnStatus.OnHold
                        : HoldOnStatus.HoldDisabled;
                }

                var summaryInfo = TransactionPanel?.CustomerSummaryInfo;

                if (summaryInfo is not null)
                {
                    summaryInfo.CustomerHoldOnInfo = CustomerHoldOnInfo;
                    UpdateCustomerSummaryHoldOverride();

                    if (summaryInfo.CustomerHoldOnInfo is not null &&
                        summaryInfo.CustomerHoldOnInfo.HoldOnReason != CustomerHoldOnReason.None)
                    {
                        // A customer with an active hold reason has the transaction panel switched
                        // to the Balance tab.
                        TransactionPanel.SelectedTab = TransactionTabs.Balance;
                    }
                }

                // Prices are recalculated before taxes so that the tax update works on the new
                // prices.
                if (updatePrice)
                {
                    await UpdatePriceBasedOnCustomer(SelectedCustomer);
                }

                await UpdateTaxByCustomer(SelectedCustomer);
                if (AutomaticallyTaxRecalculation)
                {
                    RecalculateTaxOrderLevel().Forget();
                }

                // The old customer's shipping addresses are always dropped. The default address is
                // re-applied only when pre-fill is allowed.
                ShippingAddresses.Clear();
                if (!DoNotPreFillDefaultShippingAddress)
                {
                    Model.AddressModel = SelectedCustomer?.AdditionalInfo?.DefaultShippingAddressModel;
                    RaisePropertyChanged(() => SelectedShippingAddress);
                }

                // The contact cards are reloaded for the new customer before the contact selection
                // is validated.
                await SearchCustomerContactCards();
                Validate(() => SelectedContactCard);

                if (PaymentPanel != null)
                {
                    PaymentPanel.UserType = UserType.Customer;
                    PaymentPanel.OwnerId = SelectedCustomer?.Id;
                    PaymentPanel.OwnerName = SelectedCustomer?.DisplayName;
                }

                OnCustomerChanged();
                ScheduleDepositTermRecalculation();
            }

            // Number regeneration runs even when SetProperty reported no change, as long as the
            // order is not processed.
            if (IsNotProcessed)
            {
                BusinessObjectType? businessObjectType = null;

                // Only ECommerce and SaleOrderProject orders map to a specific business object
                // type. All other types pass null.
                switch (SaleOrderType)
                {
                    case SaleOrderType.ECommerce:
                        {
                            businessObjectType = BusinessObjectType.EcommerceSaleOrder;

                            break;
                        }

                    case SaleOrderType.SaleOrderProject:
                        {
                            businessObjectType = BusinessObjectType.SaleOrderProject;
                        }

                        break;
                }

                // New state is used for NotProcessed orders and Edit state otherwise. The current
                // number and the saved customer id are passed along with the new customer id.
                Number = await _customerService.GenerateNumber(
                    BusinessObjectType.SaleOrder,
                    SalesOrderStatus == SaleOrderStatus.NotProcessed
                        ? BusinessObjectState.New
                        : BusinessObjectState.Edit,
                    businessObjectType,
                    SelectedCustomer?.Id,
                    Number,
                    _savedCustomer?.Id);

                SaveAndCloseCommand.RaiseCanExecuteChanged();
                _saleOrderSaveManager.CanSaveAndClose();
            }

            // Command states are refreshed on every path that reaches the end, whether or not the
            // customer changed.
            RaiseCanExecuteChanged();
        }
    }
}
