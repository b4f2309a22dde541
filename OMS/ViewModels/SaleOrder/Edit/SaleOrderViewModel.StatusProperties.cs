/*
 * Exposes the status, date, customer and display-state properties that the sale order edit screen
 * binds to. Most properties read and write the matching member of Model through a SetProperty
 * overload that takes the model, while view-only flags keep their value in private backing fields.
 * A few setters act only when SetProperty returns true, meaning the value changed. SalesOrderDate
 * revalidates ShipmentDate, QuotingStatus is copied into the transaction panel, BuyerName rebuilds
 * the shipping address text, and HasSelectedItems refreshes the request tooltip.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Controls;
using OMS.Utils;
using OMS.Models.Shared;
using OMS.CashRegister;
using OMS.Controls.Extensions;
using OMS.Core.Base;
using OMS.Models.Schedule.Common.Enums;
using OMS.Domain.Base;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.View.Core.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using OMS.Domain.Models;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.Core.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Quoting.Models.SaleOrder;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.TransactionPanel;
using OMS.Shared.Common;
using OMS.Measurements;
using OMS.Models.Shared.Payment;
using OMS.Managers;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Core;
using OMS.Domain.Enums;
using OMS.Core.Helpers;
using OMS.Domain.Base.Interfaces;
using OMS.ViewModels.Core.Managers;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel, ICanAttachFileViewModel, ISaleOrderViewModel, ICustomerHoldOrder,
        IContainsMarkerDetailedPanel, ISyncEntityViewModel, IIdModel, ICalculateOrderTotal,
        IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        #region Properties

        /// <summary>
        /// Read-only pass-through that is evaluated on every read; nothing in this code raises a
        /// change notification for it.
        /// </summary>
        public bool CanConvertToDraft => Model.CanConvertToDraft;

        public bool HoldOrder
        {
            get => Model.HoldOrder;
            // Writes straight into Model.HoldOrder, so the hold flag is saved with the model
            // rather than kept in the view model.
            set => SetProperty(() => HoldOrder, () => Model.HoldOrder, Model, value);
        }

        /// <summary>
        /// Plain auto-property: assigning it raises no PropertyChanged, so bindings only see the
        /// value present when they first read it.
        /// </summary>
        public bool CanUnHoldOrder { get; set; }

        public bool CanShipAndInvoice
        {
            get => _canShipAndInvoice;
            set => SetProperty(() => CanShipAndInvoice, ref _canShipAndInvoice, value);
        }

        public bool NeedReorganizeDiscount { get; set; }

        /// <summary>
        /// Derived from HasSelectedItems, whose setter raises the change notification for this
        /// property.
        /// </summary>
        public string CanCreateRequestTooltip
        {
            get
            {
                if (!HasSelectedItems)
                {
                    return "At least one item must be checked.";
                }

                // Returns null once at least one item is checked; the message is returned only
                // while no item is checked.
                return null;
            }
        }


        public SaleOrderStatus? SalesOrderStatus
        {
            get => Model.Status;
            set => SetProperty(() => SalesOrderStatus, () => Model.Status, Model, value);
        }

        public NegativeInventorySubStatus NegativeInventorySubStatus
        {
            get => Model.NegativeInventorySubStatus;
            set => SetProperty(() => NegativeInventorySubStatus, () => Model.NegativeInventorySubStatus, Model, value);
        }

        public SaleOrderBucket? Bucket
        {
            get => Model.Bucket;
            set => SetProperty(() => Bucket, () => Model.Bucket, Model, value);
        }

        public SaleOrderSubStatus SubStatus
        {
            get => Model.SubStatus;
            set => SetProperty(() => SubStatus, () => Model.SubStatus, Model, value);
        }

        public SaleOrderType SaleOrderType
        {
            // Falls back to SaleOrderType.Goods when Model is null, so bindings can read a type
            // before a model is loaded.
            get => Model?.SaleOrderType ?? SaleOrderType.Goods;
            set => SetProperty(() => SaleOrderType, () => Model.SaleOrderType, Model, value);
        }

        public string SaleOrderTypeTabName
        {
            get => _saleOrderTypeTabName;
            set => SetProperty(() => SaleOrderTypeTabName, ref _saleOrderTypeTabName, value);
        }
        public SaleOrderQuotingStatus QuotingStatus
        {
            get => Model.QuotingStatus;
            set
            {
                // The quoting status is copied to TransactionPanel.OrderInfo only when it actually
                // changes; setting the same value again leaves the panel untouched.
                if (SetProperty(() => QuotingStatus, () => Model.QuotingStatus, Model, value))
                {
                    TransactionPanel.OrderInfo.SaleOrderQuotingStatus = QuotingStatus;
                }
            }
        }

        public bool CanShowChannels
        {
            get => _canShowChannels;
            set => SetProperty(() => CanShowChannels, ref _canShowChannels, value);
        }

        /// <summary>
        /// Recomputed through GetCanProcessSoWithQuotingStatus on each read; changing QuotingStatus
        /// does not raise a notification for it here.
        /// </summary>
        public bool CanProcessSoWithQuoting => GetCanProcessSoWithQuotingStatus();

        public bool IsApprovedByCustomer
        {
            get => Model.IsApprovedByCustomer;
            set => SetProperty(() => IsApprovedByCustomer, () => Model.IsApprovedByCustomer, Model, value);
        }

        public bool ManagePiecePerUnitOnSaleOrder
        {
            get { return _managePiecePerUnitOnSaleOrder; }
            set { SetProperty(() => ManagePiecePerUnitOnSaleOrder, ref _managePiecePerUnitOnSaleOrder, value); }
        }

        public bool ViewDiscountAsHorizontalLine
        {
            get => _viewDiscountAsHorizontalLine;
            set => SetProperty(() => ViewDiscountAsHorizontalLine, ref _viewDiscountAsHorizontalLine, value);
        }

        public bool WaitingApprovalFromCustomer
        {
            get => Model.WaitingApprovalFromCustomer;
            set => SetProperty(() => WaitingApprovalFromCustomer, () => Model.WaitingApprovalFromCustomer, Model, value);
        }


        [RequiredRule("“SO Date” field is required", Order = 0, RuleGroup = "Info Tab")]
        public DateTime? SalesOrderDate
        {
            get => Model.SalesOrderDate;
            set
            {
                // ShipmentDate is revalidated after a real change because its ActionRule compares
                // it with this date. For example, moving the SO date past an unchanged shipment
                // date must raise the "equal or greater" error without the user touching
                // ShipmentDate.
                if (SetProperty(() => SalesOrderDate, () => Model.SalesOrderDate, Model, value))
                {
                    Validate(() => ShipmentDate);
                    // IsChanged is set only when SetProperty reports a new value.
                    IsChanged = true;
                }
            }
        }

        public decimal TaxAmount
        {
            // Reads as 0 when Model is null, so totals bound to it do not fail before a model
            // exists.
            get => Model?.TaxAmount ?? 0;
            set => SetProperty(() => TaxAmount, () => Model.TaxAmount, Model, value);
        }

        /// <summary>
        /// The required check is switched off by the NotRequireShippingDate property. The ordering
        /// check runs through the method named in Action, and SalesOrderDate's setter also triggers
        /// it.
        /// </summary>
        [RequiredRule("“Shipment Date” field is required", IsDisableValidationProperty = nameof(NotRequireShippingDate), RuleGroup = "Info Tab")]
        [ActionRule(Action = "ValidateShippingOrderDate", ErrorMessage = "Shipping Date must be equal or greater than Sales Order Date", RuleGroup = "Info Tab")]
        public OrderDateModel ShipmentDate
        {
            get => Model.ShipmentDate;
            set
            {
                if (SetProperty(() => ShipmentDate, () => Model.ShipmentDate, Model, value))
                {
                    // IsChanged is set only for a real change. Unlike SalesOrderDate, this setter
                    // triggers no further validation.
                    IsChanged = true;
                }
            }
        }

        public bool CanChangeStore
        {
            get => Model.CanChangeStore;
            set => SetProperty(() => CanChangeStore, () => Model.CanChangeStore, Model, value);
        }

        /// <summary>
        /// Plain auto-property with no notification, kept apart from ShipmentDate, which lives on
        /// Model.
        /// </summary>
        public OrderDateModel OriginalShipmentDate { get; set; }

        public AddressValidationSettingsRuleDto AddressValidationSettingsRule { get; set; }

        public bool ContactCardRequiredOnAddressPopup { get; set; }

        public ObservableRangeCollection<SaleOrderItemRealtedQuoteInfoModel> RealtedQuoteInfo { get; set; }

        #endregion

        public bool IsVisibleInfoPanel
        {
            get => _isVisibleInfoPanel;
            set => SetProperty(() => IsVisibleInfoPanel, ref _isVisibleInfoPanel, value);
        }

        public bool IsValidInfoPanel
        {
            get => _isValidInfoPanel;
            set => SetProperty(() => IsValidInfoPanel, ref _isValidInfoPanel, value);
        }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set => SetProperty(() => Customers, ref _customers, value);
        }

        public bool HasSelectedItems
        {
            get => _hasSelectedItems;
            set
            {
                // SetProperty returns false for an unchanged value, so the tooltip is re-read only
                // when the selection state flips.
                if (SetProperty(() => HasSelectedItems, ref _hasSelectedItems, value))
                {
                    // CanCreateRequestTooltip has no setter of its own, so this notification is
                    // what makes its binding refresh.
                    RaisePropertyChanged(() => CanCreateRequestTooltip);
                }
            }
        }

        /// <summary>
        /// The setter starts SetSelectedCustomerAsync without awaiting it. Because the getter reads
        /// Model.Customer, reading this property right after assigning it can still return the
        /// previous customer until that task updates the model.
        /// </summary>
        [RequiredRule("“Customer” field is required", Order = 0, RuleGroup = "Info Tab")]
        public CustomerShortDto SelectedCustomer
        {
            get => Model.Customer;
            set => SetSelectedCustomerAsync(value).Forget();
        }

        /// <summary>
        /// Null when no customer is set, or while Model.Customer is still empty because the
        /// asynchronous customer update has not finished.
        /// </summary>
        public long? CustomerId => SelectedCustomer?.Id;

        public string BuyerName
        {
            get => Model.BuyerName;
            set
            {
                // The rest of this block runs only when the buyer name actually changes, so
                // OrderShippingAddress must be non-null by then.
                if (SetProperty(() => BuyerName, () => Model.BuyerName, Model, value))
                {
                    // An empty or null buyer name falls back to the customer name. For example,
                    // clearing a buyer name "J. Doe" puts SelectedCustomer.Name into Address1, or
                    // null if no customer is selected.
                    if (string.IsNullOrEmpty(BuyerName))
                    {
                        OrderShippingAddress.Address1 = SelectedCustomer?.Name;
                    }
                    else
                    {
                        OrderShippingAddress.Address1 = BuyerName;
                    }
                    
                    // The display string is rebuilt from the updated address, and
                    // HideCustomerNameOnShipToAddress controls whether the name line appears in
                    // it.
                    FormattedShippingAddress = AddressHelper.FormatOrderAddressEx(OrderShippingAddress, HideCustomerNameOnShipToAddress);
                    // Address1 was changed on the existing address object rather than replacing
                    // it, so the notification is raised by hand to make bindings re-read the
                    // address.
                    RaisePropertyChanged(() => OrderShippingAddress);

                    // The order is marked changed only on this real-change path.
                    IsChanged = true;
                }
            }
        }

        public ObservableCollection<ShippingTypeDto> ShippingTypes
        {
            get => _shippingTypes;
            // Replacing the whole collection raises a change notification; adding or removing
            // items relies on ObservableCollection's own events.
            set => SetProperty(() => ShippingTypes, ref _shippingTypes, value);
        }
    }
}
