/*
 * Exposes the sale order's fields to the point-of-sale screen, mostly as pass-through properties
 * that read from and write to Model through SetProperty, which raises change notifications. Some
 * setters start follow-up work only when the value actually changed: a new tax rate recalculates
 * every item line, warehouse choices refresh warehouse info or available quantities in the
 * background, and Customer PO edits revalidate and start a server uniqueness check. That check's
 * result lands in IsCustomerPoNumberUnique, which re-runs the CustomerPO rules. Most getters
 * return defaults when Model is null, but PaymentTerm, CheckOtherStores, RequestDelivery and
 * SalesOrderStatus dereference Model directly and need it set.
 */
using DevExpress.Xpf.Core;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Core.Base;
using OMS.Domain.Extensions;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Models.Address;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Orders;
using OMS.ViewModels.SaleOrder.Base;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Models.Shared.Customer;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Models.Shared;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Warehouse;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel
    {
        #region Properties

        public decimal TaxRate
        {
            // Reads as 0 when no order is loaded, so bindings never see a null rate.
            get => Model?.TaxRate ?? 0;
            set
            {
                // SetProperty returns true only when the stored value changed, so the item loop
                // below is skipped when the same rate is assigned again.
                if (SetProperty(() => TaxRate, Model, value))
                {
                    // Each line item recomputes its own amount, because item amounts are worked
                    // out with the order's tax rate.
                    foreach (PointOfSaleItemViewModel pointOfSaleItemModel in OrderItems)
                    {
                        pointOfSaleItemModel.CalculateAmount();
                    }
                }
            }
        }

        public decimal TaxAmount
        {
            get => Model?.TaxAmount ?? 0;
            set => SetProperty(() => TaxAmount, Model, value);
        }

        public decimal? DiscountRate
        {
            get => Model?.DiscountRate;
            set => SetProperty(() => DiscountRate, Model, value);
        }

        public decimal? DiscountAmount
        {
            get => Model?.DiscountAmount;
            set => SetProperty(() => DiscountAmount, Model, value);
        }

        public bool DiscountTaxable
        {
            get => Model?.DiscountTaxable ?? false;
            set => SetProperty(() => DiscountTaxable, Model, value);
        }

        public string DiscountInfo
        {
            get
            {
                // With no rate the label is the plain word; otherwise the format drops trailing
                // zeros and rounds to two decimals, e.g. 12.5 gives "Discount (-12.5%)", 10 gives
                // "Discount (-10%)" and 1234.567 gives "Discount (-1,234.57%)".
                if (!DiscountRate.HasValue)
                {
                    return "Discount";
                }

                return $"Discount (-{DiscountRate:#,0.##}%)";
            }
        }

        /// <summary>
        /// The sum of all item level discounts on this sale order
        /// </summary>
        public decimal ItemsDiscountAmount
        {
            // Kept in a view-model field rather than on Model, so setting it does not change the
            // order model itself.
            get => _itemsDiscountAmount;
            set
            {
                SetProperty(() => ItemsDiscountAmount, ref _itemsDiscountAmount, value);
            }
        }

        /// <summary>
        /// The store must be chosen, and it is also checked by ValidateInactiveStore.
        /// </summary>
        [RequiredRule]
        [ActionRule(Action = nameof(ValidateInactiveStore), ErrorMessageCode = nameof(Resources.Dictionary.StoreIsInactiveErrorMessage))]
        public WarehouseDto Warehouse
        {
            get => Model?.Warehouse;
            set
            {
                if (SetProperty(() => Warehouse, Model, value))
                {
                    // The refresh runs without being awaited, so the setter returns before the
                    // warehouse info has been updated.
                    UpdateWarehouseInfo().Forget();
                }
            }
        }

        [ActionRule(Action = nameof(ValidateAllocationStore), ErrorMessageCode = nameof(Resources.Dictionary.AllocationStoreDuplicateErrorMessage))]
        public WarehouseDto AllocationWarehouse
        {
            get => Model?.AllocationWarehouse;
            set
            {
                // Only on a real change: the info panel and the Warehouse rules are re-run, then
                // available quantities are reloaded in the background.
                if (SetProperty(() => AllocationWarehouse, Model, value))
                {
                    ValidateInfoPanel();
                    Validate(() => Warehouse);
                    UpdateAvailableQuantities().Forget();
                }
            }
        }

        public OrderAddressDto OrderShippingAddress
        {
            get => Model?.OrderShippingAddress;
            // ValidShipToAddress is derived from the shipping address, so its binding is told to
            // refresh whenever the address changes.
            set { if (SetProperty(() => OrderShippingAddress, Model, value)) RaisePropertyChanged(() => ValidShipToAddress); }
        }

        public OrderAddressDto OrderBillingAddress
        {
            get => Model?.OrderBillingAddress;
            set
            {
                SetProperty(() => OrderBillingAddress, Model, value);
            }
        }

        public ObservableCollection<OrderNoteModel> Notes
        {
            get => Model?.Notes;
            set => SetProperty(() => Notes, Model, value);
        }

        public string NoteText
        {
            get => _noteText;
            set => SetProperty(() => NoteText, ref _noteText, value);
        }

        /// <summary>
        /// True only when the company setting asks for a PO and a named customer is selected; with
        /// no customer or an anonymous one, the PO is not required.
        /// </summary>
        public bool CustomerPoRequired => CompanyRequiresCustomerPo && SelectedCustomer is not null && !SelectedCustomer.IsAnonymous;

        public bool CustomerPoRequiredByCustomer
        {
            get
            {
                // All conditions must hold: editing is allowed, the customer is known and not
                // anonymous, an order is loaded, and the order is not exempt from the PO
                // requirement.
                if (IsAllowUpdate && SelectedCustomer is not null && !SelectedCustomer.IsAnonymous && Model is not null && !Model.IsExemptFromCustomerPoRequirement())
                {
                    // A non-null cached per-customer flag takes precedence over the value stored
                    // on the order.
                    return _customerRequiresCustomerPo ?? Model.CustomerPoRequired;
                }
                return false;
            }
        }

        public NameDto TruckType
        {
            get => Model?.TruckType;
            set => SetProperty(() => TruckType, Model, value);
        }

        public CustomerContactCardShortModel SelectedContactCardModel
        {
            get => Model?.PhoneContactCard;
            // The view-model name differs from the model member, so the target is given as an
            // expression on Model.PhoneContactCard.
            set => SetProperty(() => SelectedContactCardModel, () => Model.PhoneContactCard, value);
        }

        public NameDto ShippingMethod
        {
            get => Model?.ShippingMethod;
            set => SetProperty(() => ShippingMethod, Model, value);
        }

        public bool IsCustomerPoNumberUnique
        {
            get => _isCustomerPoNumberUnique;
            set
            {
                // The ServerUniqueRule on CustomerPO reads this flag, so the PO rules and the info
                // panel are re-run whenever the server result changes.
                if (SetProperty(() => IsCustomerPoNumberUnique, ref _isCustomerPoNumberUnique, value))
                {
                    Validate(() => CustomerPO);
                    ValidateInfoPanel();
                }
            }
        }

        /// <summary>
        /// Rules run in Order from -1 to 2. The per-customer check comes first and, with
        /// ValidateNullValue, still runs on an empty PO. The company-wide required rule, the server
        /// uniqueness flag and the 25-character limit follow.
        /// </summary>
        [ActionRule(
            Order = -1,
            Action = "IsCustomerPoEntered",
            ValidateNullValue = true,
            ErrorMessage = "Customer PO is required for this customer. Please enter a PO number before saving.",
            IsEnableValidationProperty = nameof(CustomerPoRequiredByCustomerValidationEnabled))]
        [RequiredRule(Order = 0,
            ErrorMessage = "“Customer PO” field is required",
            IsEnableValidationProperty = nameof(CustomerPoRequired))]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsCustomerPoNumberUnique), ErrorMessage = "Customer P.O.# is not unique.")]
        [StringLengthRule(25, Order = 2)]
        public string CustomerPO
        {
            get => Model?.CustomerPO;
            set
            {
                if (SetProperty(() => CustomerPO, Model, value))
                {
                    ValidateInfoPanel();
                    // The uniqueness check is not awaited, so the unique flag may still hold the
                    // previous result until the server answers.
                    ValidateCustomerPOUnique().Forget();
                }
            }
        }

        public DateTime? CancelDate
        {
            get => Model?.CancelDate;
            set => SetProperty(() => CancelDate, Model, value);
        }

        public bool WasConvertedToDraft => Model?.WasConvertedToDraft ?? false;

        public CustomerHoldOnInfoModel CustomerHoldOnInfo
        {
            get => _customerHoldOnInfo;
            set => SetProperty(() => CustomerHoldOnInfo, ref _customerHoldOnInfo, value);
        }

        /// <summary>
        /// Gives null when the order has no payment term.
        /// </summary>
        public string PaymentTerm => Model.PaymentTerm?.Name;

        public bool CheckOtherStores
        {
            get => Model.CheckOtherStores;
            // This overload names the model member and the model, so the value is written to
            // Model.CheckOtherStores.
            set => SetProperty(() => CheckOtherStores, () => Model.CheckOtherStores, Model, value);
        }

        public bool RequestDelivery
        {
            get => Model.RequestDelivery;
            set => SetProperty(() => RequestDelivery, () => Model.RequestDelivery, Model, value);
        }

        /// <summary>
        /// Lets callers set the flag through a method call, with the same notification as the
        /// property setter.
        /// </summary>
        public void SetRequestDelivery(bool requestDelivery) => RequestDelivery = requestDelivery;

        private async Task ValidateCustomerPOUnique()
        {
            // The server is queried only when a PO is entered, the order does not skip PO
            // validation, and the customer has an id. In every other case the PO is treated as
            // unique.
            if (string.IsNullOrEmpty(CustomerPO) == false && Model.NoNeedValidateCustomerPoNumber == false && Model.Customer?.Id != null)
            {
                // Sends the order id, the PO text and the customer id, and stores the server's
                // answer.
                IsCustomerPoNumberUnique = await _saleOrderService.CheckCustomerPOUnique(Model.Id, CustomerPO, Model.Customer.Id.Value);
            }
            else
            {
                IsCustomerPoNumberUnique = true;
            }
        }

        /// <summary>
        /// Depends on the status extension method to handle a null status.
        /// </summary>
        public bool IsNotProcessed => SalesOrderStatus.IsNotProcessed();

        public SaleOrderStatus? SalesOrderStatus
        {
            get => Model.Status;
            set => SetProperty(() => SalesOrderStatus, () => Model.Status, Model, value);
        }

        public OrderHoldOnReason HoldOnReason
        {
            // Falls back to None when no order is loaded.
            get => Model?.HoldOnReason ?? OrderHoldOnReason.None;
            set => SetProperty(() => HoldOnReason, Model, value);
        }

        public HoldOnStatus HoldOnStatus
        {
            get => Model?.HoldOnStatus ?? HoldOnStatus.None;
            set
            {
                if (SetProperty(() => HoldOnStatus, Model, value))
                {
                    // IsOnHold is derived from this status, so its binding is notified after every
                    // real change.
                    RaisePropertyChanged(() => IsOnHold);
                }
            }
        }

        #endregion
    }
}
