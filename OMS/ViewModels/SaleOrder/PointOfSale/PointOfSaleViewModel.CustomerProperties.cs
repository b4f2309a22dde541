/*
 * Exposes the customer, address, date, tax and item-selection state of a point-of-sale order to
 * the view. Most properties read and write straight through to the order Model, so bindings show
 * the same values the order holds; the rest keep their own backing fields. Model-backed getters
 * fall back to false, zero or null when no Model is loaded, and IsNewSaleOrder falls back to true.
 * Several setters do follow-up work only after a change is accepted: address setters refresh a
 * single-line copy, the customer and item setters start asynchronous work without awaiting it, and
 * the tax and date setters recompute or revalidate dependent state.
 */
using MireDex.Client.ViewModels;
using System.Linq;
using OMS.ViewModels.Core.Attributes;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.SellingItem;
using System.Collections.Generic;
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using System.Collections.ObjectModel;
using OMS.Shared.Common.Models.Address;
using OMS.Core.Managers;
using OMS.Resources;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Customer;
using OMS.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Payment;
using OMS.Quoting.Models;
using OMS.Shared.Common.Extensions;
using OMS.Models.Shared.PresetSettings;
using OMS.Remote.Mappers;
using OMS.Utils.Events;
using OMS.Models.Shared.Taxes;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Customer.SpecialOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;

#nullable enable
namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class PointOfSaleViewModel
    {
        public bool FreightIsRequired
        {
            get => _freightIsRequired;
            set
            {
                // The payment panel re-checks its commands only when the value actually changes,
                // so assigning the same value again triggers nothing.
                if (SetProperty(() => FreightIsRequired, ref _freightIsRequired, value))
                {
                    PaymentPanel.RaiseCanExecuteChanged();
                }
            }
        }

        public bool ShowServiceItems
        {
            get => Model?.ShowServiceItems ?? false;
            // The getter tolerates a missing Model, but this setter writes to Model directly, so
            // it assumes an order model is loaded.
            set => SetProperty(() => ShowServiceItems, () => Model.ShowServiceItems, Model, value);
        }

        [StringLengthRule(5000, Order = 0)]
        public string? ShippingAddress
        {
            get { return Model?.ShippingAddress; }
            set {
                // CRLF pairs are replaced before lone CR and LF, so each line break becomes
                // exactly one space: "12 Main St\r\nSpringfield" becomes "12 Main St Springfield",
                // not a text with two spaces.
                if (SetProperty(() => ShippingAddress, () => Model.ShippingAddress, Model, value))
                    OneRowShippingAddress = ShippingAddress?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
            }
        }

        public ObservableRangeCollection<DriverListDto> Drivers
        {
            get => _drivers;
            set => SetProperty(() => Drivers, ref _drivers, value);
        }

        public DriverListDto? Driver
        {
            get => Model?.Driver;
            set => SetProperty(() => Driver, () => Model.Driver, Model, value);
        }

        public string? BillingAddress
        {
            get => Model?.OrderBillingAddress?.FormattedAddress;
            set
            {
                // The text is stored on the nested OrderBillingAddress object rather than on Model
                // itself; the getter returns null if either the model or its billing address is
                // missing.
                if (SetProperty(() => BillingAddress, () => Model.OrderBillingAddress.FormattedAddress, Model.OrderBillingAddress, value))
                    OneRowBillingAddress = BillingAddress?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
            }
        }

        /// <summary>
        /// The BillingAddress setter refreshes this value after each accepted change, for display
        /// where line breaks are unwanted.
        /// </summary>
        public string? OneRowBillingAddress
        {
            get => _oneRowBillingAddress;
            set => SetProperty(() => OneRowBillingAddress, ref _oneRowBillingAddress, value);
        }

        public string? OneRowShippingAddress
        {
            get => _oneRowShippingAddress;
            set => SetProperty(() => OneRowShippingAddress, ref _oneRowShippingAddress, value);
        }

        public decimal SubTotal
        {
            get => Model?.SubTotal ?? decimal.Zero;
            set => SetProperty(() => SubTotal, () => Model.SubTotal, Model, value);
        }

        public bool ShowShipToInsteadOfBillToOnPos
        {
            get => _showShipToInsteadOfBillToOnPos;
            set => SetProperty(() => ShowShipToInsteadOfBillToOnPos, ref _showShipToInsteadOfBillToOnPos, value);
        }

        public bool HideCustomerNameOnShipToAddress
        {
            get => _hideCustomerNameOnShipToAddress;
            set => SetProperty(() => HideCustomerNameOnShipToAddress, ref _hideCustomerNameOnShipToAddress, value);
        }

        public SellingItemModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // SelectItem is started and not awaited, so this setter returns before the
                // selected item has been handled.
                if (SetProperty(() => SelectedItem, ref _selectedItem, value))
                    SelectItem(value).Forget();
            }
        }

        public bool OnAccountMode
        {
            get => Model?.OnAccountMode ?? false;
            set => SetProperty(() => OnAccountMode, () => Model.OnAccountMode, Model, value);
        }

        public string CustomerTypeName
        {
            get => _customerTypeName;
            set => SetProperty(() => CustomerTypeName, ref _customerTypeName, value);
        }

        public decimal? CreditLimit
        {
            get => _creditLimit;
            set
            {
                // HasLimitInfo depends on CreditLimit, so its change notification is raised as
                // well to keep bindings in step.
                if (SetProperty(() => CreditLimit, ref _creditLimit, value))
                    RaisePropertyChanged(() => HasLimitInfo);
            }
        }

        public string CustomerPhoneNumberSearch
        {
            get => _customePhoneNumberSearch;
            set => SetProperty(() => CustomerPhoneNumberSearch, ref _customePhoneNumberSearch, value);
        }

        public bool IsAnonymous
        {
            get => _isAnonymous;
            set => SetProperty(() => IsAnonymous, ref _isAnonymous, value);
        }

        public string ItemsSearch
        {
            get => _itemsSearch;
            set => SetProperty(() => ItemsSearch, ref _itemsSearch, value);
        }

        /// <summary>
        /// With no model loaded, the order is treated as new.
        /// </summary>
        public bool IsNewSaleOrder => Model?.IsNewSaleOrder ?? true;

        public bool ShowCustomerAddressInfo
        {
            get => _showCustomerAddressInfo;
            set => SetProperty(() => ShowCustomerAddressInfo, ref _showCustomerAddressInfo, value);
        }

        public CustomerAddressDto? SelectedShippingAddress
        {
            get => Model?.AddressModel;
            set
            {
                // On an accepted selection, the order shipping address is rebuilt from the chosen
                // customer address, its two phone numbers and the current customer's name. A null
                // selection passes null phones to the mapper.
                if (SetProperty(() => SelectedShippingAddress, () => Model.AddressModel, Model, value))
                {
                    OrderShippingAddress = _addressMapper.Map(value, value?.Phone, value?.Phone2, Model.Customer?.Name, AddressType.ShippingAddress);
                    OrderShippingAddress.AddressType = OrderShippingAddress.AddressType;
                    OrderShippingAddress.EntityId = OrderShippingAddress.EntityId;
                    OrderShippingAddress.EntityType = OrderShippingAddress.EntityType;
                    // The chained assignment stores the formatted text on the order address first,
                    // then in ShippingAddress. Going through that setter also refreshes
                    // OneRowShippingAddress. The format respects HideCustomerNameOnShipToAddress
                    // as it stands at this moment.
                    ShippingAddress = OrderShippingAddress.FormattedAddress = AddressHelper.FormatOrderAddressEx(OrderShippingAddress,
                        HideCustomerNameOnShipToAddress);
                }
            }
        }

        [RequiredRule(Order = 0)]
        public CustomerShortDto? CurrentCustomer
        {
            get { return Model?.Customer; }
            set
            {
                if (SetProperty(() => CurrentCustomer, () => Model.Customer, Model, value))
                {
                    // The balance refresh is started without awaiting, so the setter returns
                    // before Balance reflects the new customer.
                    UpdateCustomerBalance().Forget();
                }
            }
        }

        public decimal? Balance
        {
            get { return _balance; }
            set { SetProperty(() => Balance, ref _balance, value); }
        }

        [RequiredRule(Order = 0)]
        public DateTime? SalesOrderDate
        {
            get { return Model?.SalesOrderDate; }
            set
            {
                if (SetProperty(() => SalesOrderDate, () => Model.SalesOrderDate, Model, value))
                {
                    // ShipmentDate and the info panel are revalidated on each accepted order-date
                    // change, before the time-of-day adjustment below is applied.
                    this.Validate(() => ShipmentDate);
                    ValidateInfoPanel();
                    // A date later than today gets the current hour and minute added to it. For
                    // example, a future day at 00:00 picked at 14:35 becomes 14:35 on that day;
                    // today or earlier dates are kept as given. The result is written to Model
                    // directly, bypassing SetProperty, so no second change notification is raised
                    // for it.
                    if (value.HasValue && value.Value.Date > DateTime.Now.Date)
                    {
                        Model.SalesOrderDate = value.Value.AddHours(DateTime.Now.Hour).AddMinutes(DateTime.Now.Minute);
                    }
                }
            }
        }

        public OrderDateModel? ShipmentDate
        {
            get => Model?.ShipmentDate;
            set => SetProperty(() => ShipmentDate, () => Model.ShipmentDate, Model, value);
        }

        public OrderDateSettingsModel? OrderDateSettings => Model?.OrderDateSettings;

        public ObservableCollection<PresetTimeSettingDto>? PresetTimes
        {
            get => _presetTimes;
            set => SetProperty(() => PresetTimes, ref _presetTimes, value);
        }

        public ObservableCollection<PresetDaySettingDto>? PresetDays
        {
            get => _presetDays;
            set => SetProperty(() => PresetDays, ref _presetDays, value);
        }

        public bool Urgent
        {
            get => Model?.Urgent ?? false;
            set => SetProperty(() => Urgent, () => Model.Urgent, Model, value);
        }

        [RequiredRule(Order = 0, IsEnableValidationProperty = "SupportTax")]
        public TaxItemDto? TaxItem
        {
            get => Model?.TaxItem;
            set
            {
                if (SetProperty(() => TaxItem, () => Model.TaxItem, Model, value))
                {
                    // TaxRate follows the selected tax item and drops to zero when the item is
                    // cleared.
                    TaxRate = TaxItem?.TaxRate ?? decimal.Zero;

                    // The warning dialog starts only when a customer is selected, tax is supported
                    // and the new item is a non-tax option, so clearing the tax item never shows
                    // it. The dialog is not awaited.
                    if(SelectedCustomer != null && SupportTax && TaxItem != null && TaxItem.IsNonTaxOption)
                    {
                        ShowTaxWarningDialog().Forget();
                    }
                }
            }
        }
    }
}
