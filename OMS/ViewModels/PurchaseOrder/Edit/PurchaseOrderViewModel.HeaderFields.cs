/*
 * Binds the header fields of a purchase order edit screen to the order held in Model, with most
 * properties reading and writing a Model member through SetProperty. Most setters mark the order
 * as edited by setting IsChanged, but only when SetProperty returns true. Several setters also
 * update other state. A new warehouse rebuilds the shipping address, the PO date and payment term
 * recompute the due date, the vendor PO number starts a uniqueness check and is copied to the
 * transaction panel, and the billing address starts a shipping zone prefill. All validation
 * attributes here use the "Info Tab" rule group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Workspace.Project;
using OMS.Remote.Mappers;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.Edit;

public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
    IAddVendorItemsViewModel
{
    /// <summary>
    /// Required, except while IsSelectedWarehouseDisabled is true.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsSelectedWarehouseDisabled), RuleGroup = "Info Tab")]
    public WarehouseDto SelectedWarehouse
    {
        get => Model.Warehouse;
        set
        {
            // The steps below run only when SetProperty returns true.
            if (SetProperty(() => SelectedWarehouse, () => Model.Warehouse, Model, value))
            {
                // The current shipping address is passed to CopyFromWarehouse, and the result is
                // assigned through the OrderShippingAddress setter, so that setter's own change
                // handling also runs.
                OrderShippingAddress = _addressMapper.CopyFromWarehouse(SelectedWarehouse, BusinessObjectType.Location, OrderShippingAddress);
                IsChanged = true;

                // Each item re-raises CanExecuteChanged, so commands bound to the items re-query
                // whether they can run after the warehouse changes.
                foreach (PurchaseOrderItemViewModel orderItem in OrderItems)
                {
                    orderItem.RaiseCanExecuteChanged();
                }
            }
        }
    }

    /// <summary>
    /// Rules apply in Order 0 to 3: required only when IsVendorPoNumberRequired is true, allowed
    /// characters, server uniqueness (skipped when DoNotTrackRefNumber is true, read from
    /// IsVendorPoNumberUnique), and at most 20 characters.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsVendorPoNumberRequired), RuleGroup = "Info Tab")]
    [AlphanumericWithSpaceAndDashRule(Order = 1, RuleGroup = "Info Tab")]
    [ServerUniqueRule(Order = 2,
        IsUniqueProperty = nameof(IsVendorPoNumberUnique),
        ErrorMessage = "Vendor P.O.# is not unique.",
        IsDisableValidationProperty = nameof(DoNotTrackRefNumber),
        RuleGroup = "Info Tab")]
    [StringLengthRule(20, Order = 3, RuleGroup = "Info Tab")]
    public string VendorPONumber
    {
        get => Model.VendorPONumber;
        set
        {
            if (SetProperty(() => VendorPONumber, () => Model.VendorPONumber, Model, value))
            {
                // The uniqueness check is fire-and-forget, so IsVendorPoNumberUnique can still
                // hold the previous result when the setter returns.
                ValidateVendorPoNumberUnique().Forget();
                // The acknowledgement confirmation number follows the vendor PO number on every
                // change.
                TransactionPanel.TransactionTransactionsInfo.AcknowledgementInfo.ConfirmationNumber = VendorPONumber;
                IsChanged = true;
            }
        }
    }

    [StringLengthRule(5000, Order = 0, RuleGroup = "Info Tab")]
    public string VendorBillingAddress
    {
        get => Model.VendorBillingAddress;
        set
        {
            if (SetProperty(() => VendorBillingAddress, () => Model.VendorBillingAddress, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    [RequiredRule(Order = 0, RuleGroup = "Info Tab")]
    public DateTime? PODate
    {
        get => Model.PODate;
        set
        {
            if (SetProperty(() => PODate, () => Model.PODate, Model, value))
            {
                // The due date is recomputed here and in the PaymentTerm setter, so changing
                // either input refreshes it.
                UpdateDueDate();
                // ExpectedDate is revalidated because its ActionRule checks it against the PO
                // date, which has just changed.
                Validate(() => ExpectedDate);
                IsChanged = true;
            }
        }
    }

    public DateTime? RequestedPickupDate
    {
        get => Model.RequestedPickupDate;
        set
        {
            if (SetProperty(() => RequestedPickupDate, () => Model.RequestedPickupDate, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    public DateTime? DueDate
    {
        get => Model.DueDate;
        set
        {
            if (SetProperty(() => DueDate, () => Model.DueDate, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    public DateTime? CancelDate
    {
        get => Model.CancelDate;
        set
        {
            if (SetProperty(() => CancelDate, () => Model.CancelDate, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    /// <summary>
    /// Required unless NotRequireShippingDate is true, and ValidateExpectedDate enforces the
    /// ordering against PODate that the error message states.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NotRequireShippingDate), RuleGroup = "Info Tab")]
    [ActionRule(Action = nameof(ValidateExpectedDate), ErrorMessage = "Expected Date must be equal or greater than Purchase Order Date", RuleGroup = "Info Tab")]
    public OrderDateModel ExpectedDate
    {
        get => Model.ExpectedDate;
        set
        {
            if (SetProperty(() => ExpectedDate, () => Model.ExpectedDate, Model, value))
            {
                IsChanged = true;
                // A null ExpectedDate clears the acknowledgement's expected date through the
                // null-conditional access.
                TransactionPanel.TransactionTransactionsInfo.AcknowledgementInfo.ExpectedDate = ExpectedDate?.Date;
            }
        }
    }

    /// <summary>
    /// Lifted decimal multiplication: Total 100 with ExchangeRate 1.25 gives 125, and a null
    /// operand gives null.
    /// </summary>
    public decimal? CurrencyTotal => Model.Total * Model?.ExchangeRate;

    public CurrencyDto Currency
    {
        get => Model.Currency;
        // Unlike most setters here, this one does not set IsChanged.
        set => SetProperty(() => Currency, () => Model.Currency, Model, value);
    }

    [StringLengthRule(5000, Order = 0, RuleGroup = "Info Tab")]
    public string TermsAndConditions
    {
        get => Model.TermsAndConditions;
        set
        {
            if (SetProperty(() => TermsAndConditions, () => Model.TermsAndConditions, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    public ObservableCollection<OrderNoteModel> Notes
    {
        get => Model.Notes;
        // No IsChanged here either, so replacing the collection alone does not mark the order as
        // edited.
        set => SetProperty(() => Notes, () => Model.Notes, Model, value);
    }

    /// <summary>
    /// Projects and PaymentTerms are kept in backing fields rather than on Model.
    /// </summary>
    public IList<ProjectShortDto> Projects
    {
        get => _projects;
        set => SetProperty(() => Projects, ref _projects, value);
    }

    public ObservableRangeCollection<PaymentTermDto> PaymentTerms
    {
        get => _paymentTerms;
        set => SetProperty(() => PaymentTerms, ref _paymentTerms, value);
    }

    /// <summary>
    /// ValidateNullValue is true, so ValidatePaymentTerm also runs on a null term and reports
    /// v_RequiredMessage.
    /// </summary>
    [ActionRule(Action = nameof(ValidatePaymentTerm), ErrorMessageCode = "v_RequiredMessage", ValidateNullValue = true, RuleGroup = "Info Tab")]
    public PaymentTermDto PaymentTerm
    {
        get => Model.PaymentTerm;
        set
        {
            if (SetProperty(() => PaymentTerm, () => Model.PaymentTerm, Model, value))
            {
                IsChanged = true;
                UpdateDueDate();
                // PaymentTermOrders is announced as changed, since it is not raised by SetProperty
                // for PaymentTerm.
                RaisePropertyChanged(() => PaymentTermOrders);
            }
        }
    }

    [ActionRule(Order = 0, Action = nameof(ValidateShippingAddress), RuleGroup = "Info Tab")]
    public OrderAddressDto OrderShippingAddress
    {
        get => Model.OrderShippingAddress;
        set
        {
            if (SetProperty(() => OrderShippingAddress, () => Model.OrderShippingAddress, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    public OrderAddressDto OrderBillingAddress
    {
        get => Model.OrderBillingAddress;
        set
        {
            if (SetProperty(() => OrderBillingAddress, () => Model.OrderBillingAddress, Model, value))
            {
                IsChanged = true;
                // Zone prefill runs fire-and-forget after each billing address change.
                TrySetZoneFromBillingAddress().Forget();
            }
        }
    }

    public bool IsView
    {
        get => _isView;
        // IsView and UseConsignment are view-model state held in fields, not on Model.
        set => SetProperty(() => IsView, ref _isView, value);
    }

    public bool UseConsignment
    {
        get => _useConsignment;
        set => SetProperty(() => UseConsignment, ref _useConsignment, value);
    }

    public bool IsDraft
    {
        get => Model.IsDraft;
        // IsDraft writes to Model without setting IsChanged.
        set => SetProperty(() => IsDraft, () => Model.IsDraft, Model, value);
    }

    /// <summary>
    /// A drop-ship order that is still a draft.
    /// </summary>
    public bool IsDraftDropship => IsDraft && IsDropShip;

    /// <summary>
    /// Prefills the shipping zone of a new order from the vendor's billing zone or the billing ZIP;
    /// a zone the user picked stays.
    /// </summary>
    private async System.Threading.Tasks.Task TrySetZoneFromBillingAddress()
    {
        // BuildRoutingZoneContext is passed as a delegate, so TryResolve decides whether and when
        // to build the context.
        var zone = await _vendorRoutingZonePrefill.TryResolve(BuildRoutingZoneContext);

        // A null result leaves the current ShippingZone unchanged.
        if (zone != null)
        {
            ShippingZone = zone;
        }
    }
}
