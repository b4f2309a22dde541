/*
 * Holds the sale order editor's bindable state for shipping, contact cards, totals, order flags
 * and the child panels shown beside the order. Values live in one of two places: private backing
 * fields (panels and UI flags) or properties of the current `Model`, written through the
 * expression-based `SetProperty` overload. Most shipping setters set `IsChanged` only when
 * `SetProperty` reports an actual change. Selecting a shipping address hands off to an async
 * update that runs without being awaited, and picking a phone contact card reformats the displayed
 * ship-to address.
 */
using Microsoft.VisualStudio.Threading;
using System.Collections.ObjectModel;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.SaleOrder;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.SaleOrder.Edit.CustomerLastSold;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Models.Address;
using OMS.View.Core;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Payments;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.ShipOrders.Edit;
using OMS.ViewModels.ShipOrders.ScheduleList;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager;
using OMS.ViewModels.SaleOrder.ItemSummary;
using OMS.ViewModels.TransactionPanel;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using OMS.Core;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Measurements;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Quoting;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Interfaces;
using OMS.Utils;
using devReports = OMS.Reports.Client;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Customer;
using OMS.ViewModels.ShipOrders;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.PickItems;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Controls;
using ZXing;
using OMS.Domain.Models;
using OMS.Models.Shared.Invoice;
using MireDex.Client.Extensions;
using DevExpress.Xpf.Scheduling;
using Flurl.Util;
using OMS.Controls;
using OMS.Domain.Models.Schedule.Common;
using OMS.Models.Shared.Pricing;
using OMS.Quoting.Models;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Invoice.Edit;
using NotificationObject = MireDex.Client.ViewModels.NotificationObject;
using OMS.ECommerce.Models;
using OMS.ViewModels.Orders.Currency;
using DevExpress.XtraReports.UI;
using Nest;
using System.Resources;
using OMS.Utils.Extensions;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel,
    SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel, ICanAttachFileViewModel, ISaleOrderViewModel, ICustomerHoldOrder,
    IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
{
    public SaleOrderType InitOrderTypeParam { get; set; }
    /// <summary>
    /// These auto-properties raise no change notification, so reassigning them does not refresh
    /// anything already bound to them.
    /// </summary>
    public IList<InitSaleOrderItemParamModel> RequestedItems { get; set; }
    public long?[] RequestedItemIds { get; set; }
    public TransactionPanelViewModel TransactionPanel
    {
        get => _transactionPanel;
        set => SetProperty(() => TransactionPanel, ref _transactionPanel, value);
    }
    public ObservableRangeCollection<CustomerAddressDto> ShippingAddresses
    {
        get => _shippingAddresses;
        set => SetProperty(() => ShippingAddresses, ref _shippingAddresses, value);
    }

    public bool TakeCustomerNameFromShipTo { get; set; }
    /// <summary>
    /// The getter always reads `Model.AddressModel`, and the setter stores nothing itself. It
    /// starts `UpdateSelectedShippingAddressAsync` and discards the task with `Forget()`, so the
    /// assignment returns before that work finishes and its exceptions are not observed here.
    /// </summary>
    public CustomerAddressDto SelectedShippingAddress
    {
        get => Model.AddressModel;
        set => UpdateSelectedShippingAddressAsync(value, true).Forget();
    }
    public ObservableRangeCollection<CustomerContactCardShortModel> ContactCardModels
    {
        get => _contactCardModels;
        set => SetProperty(() => ContactCardModels, ref _contactCardModels, value);
    }

    public CustomerContactCardShortModel SelectedContactCardModel
    {
        get => Model.PhoneContactCard;
        set
        {
            // The card is written into `Model.PhoneContactCard`. The ship-to text is rebuilt only
            // when the value changed and is non-null. Clearing the card to null therefore leaves
            // `FormattedShippingAddress` showing the text built from the previous card.
            if (SetProperty(() => SelectedContactCardModel, () => Model.PhoneContactCard, Model, value) && value != null)
            {
                FormattedShippingAddress = AddressHelper.FormatOrderAddressEx(OrderShippingAddress, HideCustomerNameOnShipToAddress);
                RaisePropertyChanged(() => OrderShippingAddress);
            }
        }
    }
    public ObservableCollection<CustomerContactCardShortModel> ContactCards
    {
        get => _contactCards;
        set => SetProperty(() => ContactCards, ref _contactCards, value);
    }

    /// <summary>
    /// The email-required check through `ValidateSelectedContactCard` runs only while
    /// `RequiredEmail` is true. Its error is reported in the "Info Tab" rule group.
    /// </summary>
    [ActionRule(Action = nameof(ValidateSelectedContactCard), ErrorMessageCode = nameof(Resources.Dictionary.EmailRequiredErrorMessage), IsEnableValidationProperty = nameof(RequiredEmail), RuleGroup = "Info Tab")]
    public ObservableCollection<CustomerContactCardShortModel> SelectedContactCard
    {
        get => _selectedContactCard;
        set
        {
            // The handler runs only when a different non-null collection is assigned. Assigning
            // null clears the selection silently, and adding or removing cards inside the same
            // collection instance never reaches this setter.
            if (SetProperty(() => SelectedContactCard, ref _selectedContactCard, value))
            {
                if (value != null)
                {
                    OnSelectedContactCardsChanged();
                }
            }
        }

    }
    public decimal SubTotal
    {
        // The getter falls back to 0 when `Model` is null, while the other Model-backed getters
        // here read `Model` directly.
        get => Model?.SubTotal ?? 0;
        set => SetProperty(() => SubTotal, () => Model.SubTotal, Model, value);
    }
    public decimal TotalWeight
    {
        get => Model.TotalWeight;
        set => SetProperty(() => TotalWeight, () => Model.TotalWeight, Model, value);
    }
    public bool IsNewSaleOrder
    {
        get => Model.IsNewSaleOrder;
        set => SetProperty(() => IsNewSaleOrder, () => Model.IsNewSaleOrder, Model, value);
    }
    /// <summary>
    /// These read-only members are recomputed on every read and have no setters that notify.
    /// `CanChangeShippingDate` simply mirrors `IsAllowUpdate`.
    /// </summary>
    public bool CanCreateTenderOrder => Model.CanCreateTenderOrder;
    public bool CanChangeCustomer => Model.CanChangeCustomer;
    public bool CanChangeShippingDate => IsAllowUpdate;
    public OrderDateSettingsModel OrderDateSettings => Model.OrderDateSettings;
    /// <summary>
    /// This is view-only popup state kept in a field rather than on the model, so it is not part of
    /// the saved order.
    /// </summary>
    public bool TimeSelectorIsOpen
    {
        get => _tmeSelectorIsOpen;
        set => SetProperty(() => TimeSelectorIsOpen, ref _tmeSelectorIsOpen, value);
    }
    /// <summary>
    /// `IsAllowUpdate` also drives `CanChangeShippingDate`.
    /// </summary>
    public bool IsAllowUpdate
    {
        get => _isAllowUpdate;
        set => SetProperty(() => IsAllowUpdate, ref _isAllowUpdate, value);
    }
    public bool ExpensesIsNotFullyApplied
    {
        get => _expensesIsNotFullyApplied;
        set => SetProperty(() => ExpensesIsNotFullyApplied, ref _expensesIsNotFullyApplied, value);
    }
    public string HoldOnNotification
    {
        get => Model.HoldOnNotification;
        set => SetProperty(() => HoldOnNotification, () => Model.HoldOnNotification, Model, value);
    }
    public NameDto ShippingMethod
    {
        get => Model.ShippingMethod;
        set
        {
            // `IsChanged` is raised only when `SetProperty` reports a change. Assigning the same
            // method again leaves the dirty flag as it was.
            if (SetProperty(() => ShippingMethod, () => Model.ShippingMethod, Model, value))
            {
                IsChanged = true;
            }
        }
    }
    public string ShippingInstructions
    {
        get => Model.ShippingInstructions;
        set
        {
            if (SetProperty(() => ShippingInstructions, () => Model.ShippingInstructions, Model, value))
            {
                // The property pattern matches only when split shipping info exists and its
                // instructions are still null. The main instructions are therefore copied across
                // just once, as a default. For example, typing "Dock 3" fills the split info with
                // "Dock 3", but a later edit to "Dock 4" leaves the split at "Dock 3". An empty
                // string is not null, so it is never overwritten either.
                if (Model.SaleOrderSplitShippingInfo is { ShippingInstructions: null })
                    Model.SaleOrderSplitShippingInfo.ShippingInstructions = ShippingInstructions;
                IsChanged = true;
            }
        }
    }
    /// <summary>
    /// Truck type is validated as required in the "Info Tab" group unless `NotRequireTruckType` is
    /// true.
    /// </summary>
    [RequiredRule("“Truck Type” field is required", RuleGroup = "Info Tab", IsDisableValidationProperty = nameof(NotRequireTruckType))]
    public NameDto TruckType
    {
        get => Model.TruckType;
        set
        {
            if (SetProperty(() => TruckType, () => Model.TruckType, Model, value))
            {
                IsChanged = true;
            }
        }
    }
    public bool Urgent
    {
        get => Model.Urgent;
        set
        {
            if (SetProperty(() => Urgent, () => Model.Urgent, Model, value))
            {
                IsChanged = true;
            }
        }
    }
    /// <summary>
    /// Clearing the date to null counts as a change and marks the order dirty, the same as setting
    /// a new date.
    /// </summary>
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
    public DateTime? PickupDate
    {
        get => Model.PickupDate;
        set
        {
            if (SetProperty(() => PickupDate, () => Model.PickupDate, Model, value))
            {
                IsChanged = true;
            }
        }
    }
    /// <summary>
    /// The panel view models below are kept in fields, not on the model. Assigning a new instance
    /// notifies the view so it rebinds, while changes made inside a panel do not pass through these
    /// setters.
    /// </summary>
    public SaleOrderAdditionalItemInfoViewModel ItemAdditionInfo
    {
        get => _itemAdditionInfo;
        set => SetProperty(() => ItemAdditionInfo, ref _itemAdditionInfo, value);
    }
    public SaleOrderActionsManagerPanelViewModel SaleOrderActionsManagerPanelViewModel
    {
        get => _saleOrderActionsManagerPanelViewModel;
        set => SetProperty(() => SaleOrderActionsManagerPanelViewModel, ref _saleOrderActionsManagerPanelViewModel, value);
    }
    public OrderCurrencyViewModel<SaleOrderModel> OrderCurrencyViewModel
    {
        get => _orderCurrencyViewModel;
        set => SetProperty(() => OrderCurrencyViewModel, ref _orderCurrencyViewModel, value);
    }
    public ShipOrderScheduleViewItemsDetailedPanelViewModel ShipOrdersDetailedPanelViewModel
    {
        get => _shipOrdersDetailedPanelViewModel;
        set => SetProperty(() => ShipOrdersDetailedPanelViewModel, ref _shipOrdersDetailedPanelViewModel, value);
    }
    public CustomerItemSummaryPanelViewModel ItemSummaryPanel
    {
        get => _itemSummaryPanel;
        set => SetProperty(() => ItemSummaryPanel, ref _itemSummaryPanel, value);
    }
    public CustomerLastSoldDetailedPanelViewModel CustomerLastSoldDetailedPanelViewModel
    {
        get => _customerLastSoldDetailedPanelViewModel;
        set => SetProperty(() => CustomerLastSoldDetailedPanelViewModel, ref _customerLastSoldDetailedPanelViewModel, value);
    }
    public SaleOrderCommissionsDetailedPanelViewModel SaleOrderCommissionsDetailedPanel
    {
        get => _saleOrderCommissionsDetailedPanel;
        set => SetProperty(() => SaleOrderCommissionsDetailedPanel, ref _saleOrderCommissionsDetailedPanel, value);
    }
    public SaleOrderMarkerWizardPanelViewModel SaleOrderMarkerWizardPanelViewModel
    {
        get => _saleOrderMarkerWizardPanelViewModel;
        set => SetProperty(() => SaleOrderMarkerWizardPanelViewModel, ref _saleOrderMarkerWizardPanelViewModel, value);
    }
    public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel
    {
        get => _customerQuickViewDetailedPanel;
        set => SetProperty(() => CustomerQuickViewDetailedPanel, ref _customerQuickViewDetailedPanel, value);
    }
}
