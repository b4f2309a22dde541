using Microsoft.VisualStudio.Threading;
using System.Collections.ObjectModel;
using OMS.Controls.EventArgs.DropSettings;
using OMS.Core.Interfaces.Security;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared;
using OMS.Models.Shared.Material;
using OMS.Models.Shared.Order;
using OMS.Models.Shared.ProductionLine.ProductionOrder;
using OMS.Models.Shared.ProductionLine.ProductionOrderItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrderItem;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.PricingManager;
using OMS.ViewModels.ProductionLine.ProductionOrders.Edit;
using OMS.ViewModels.ShipOrders.Edit.Order;
using OMS.ViewModels.WillCallWindow.Edit.SaleOrder;
using OMS.ViewModels.SaleOrder.Edit.CustomerLastSold;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.ViewModels.SaleOrder.Edit.SchedulePickup;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.Client.Data.Mappings.Settings;
using OMS.Models.Shared.Book;
using OMS.Models.Shared.Book.Attributes;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Order.Ship;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Settings;
using OMS.View.Core;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Services;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Manager.Book;
using OMS.ViewModels.Manager.Book.EventArgs;
using OMS.ViewModels.Manager.Book.Panels.EventArgs;
using OMS.ViewModels.MaterialStorage;
using OMS.ViewModels.MaterialStorage.Edit.DetailedPanel.MaterialStorageItem;
using OMS.ViewModels.Payments;
using OMS.ViewModels.PricingManager.Models;
using OMS.ViewModels.Quoting.EventArgs;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.Events;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Schedule.Events;
using OMS.ViewModels.ShipOrders.Edit;
using OMS.ViewModels.ShipOrders.ScheduleList;
using OMS.ViewModels.SaleOrder.Edit.Message;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager;
using OMS.ViewModels.SaleOrder.ItemSummary;
using OMS.ViewModels.Services.SaleOrder;
using OMS.ViewModels.TransactionPanel;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using OMS.Controls.EventArgs;
using OMS.Core;
using OMS.Core.Base.Interfaces.Measurement;
using OMS.CreditCard.Models;
using OMS.Domain.Authentication.Models.QuickBooks.Mappings;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Customer.DispatchMethod;
using OMS.Domain.Models.Customer.Sales;
using OMS.Domain.Models.Events;
using OMS.Domain.Models.FormSettings;
using OMS.Domain.Models.Measurements;
using OMS.Domain.Models.PricingManagers;
using OMS.Domain.Models.Products.Options;
using OMS.Domain.Models.Products.Sets;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.PurchaseOrders.VendorBillItem;
using OMS.Domain.Models.ReportOptions;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Shipping;
using OMS.Domain.Models.Shipping.Estimation;
using OMS.Domain.Shared.Models.Core.OrderPayment;
using OMS.ECommerce.Models.SaleOrderLogs;
using OMS.Localization.Panels.SaleOrder.Edit;
using OMS.Managers.Core.Payments;
using OMS.Managers.Project.SaleOrder.Edit;
using OMS.Managers.Project.Shipping;
using OMS.Models.Shared.Common.DiscountedCustomerProduct;
using OMS.Models.Shared.Common.Filters;
using OMS.Models.Shared.Contracts;
using OMS.Models.Shared.Orders.Edit;
using OMS.Models.Shared.Products.Options;
using OMS.Models.Shared.Products.Options.Swatch;
using OMS.Models.Shared.Products.SizePricingStrategy;
using OMS.Models.Shared.SketchTools;
using OMS.Models.Shared.Stocks;
using OMS.Models.Shared.Types;
using OMS.Quoting;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.Bank;
using OMS.Shared.Common.Enums.BarcodeEvent;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.CustomerDispatchSettings;
using OMS.Shared.Common.Enums.CustomerProduction;
using OMS.Shared.Common.Enums.PaymentAccount;
using OMS.Shared.Common.Enums.PaymentMethod;
using OMS.Shared.Common.Enums.PriceCalculationType;
using OMS.Shared.Common.Enums.PricingManager;
using OMS.Shared.Common.Enums.PricingManager.Base;
using OMS.Shared.Common.Enums.ProductStatus;
using OMS.Shared.Common.Enums.Quoting;
using OMS.Shared.Common.Enums.ReportSource;
using OMS.Shared.Common.Enums.Sale.SaleOrder;
using OMS.Shared.Common.Enums.Sale.Tax;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Schedule;
using OMS.Shared.Common.Enums.ShipOrder;
using OMS.Shared.Common.Enums.ShippingMethods.MethodShipping;
using OMS.Shared.Common.Hardware.Printer.EventArgs;
using OMS.Shared.Common.Hardware.Printer.Interfaces;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Helpers.ProductVariations;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models.IntegrationSettings.IntelliTrac;
using OMS.Shared.Common.Models.SalesOrders.Data.Extensions;
using OMS.Shared.Common.Models.SaleOrder;
using OMS.Shared.Common.NotificationManagers.Models;
using OMS.Shared.Common.Security.Models;
using OMS.Shared.Common.Settings.Enums.Ftp;
using OMS.Utils;
using OMS.ViewModels.Core.Messages;
using OMS.ViewModels.Customer.Edit.ProductReduction;
using OMS.ViewModels.Manager.Book.Enums.EventArgs;
using OMS.ViewModels.PricingManager.Interfaces.Wrappers;
using OMS.ViewModels.SaleOrder.Edit.OverrideTax;
using OMS.ViewModels.Services.Payment;
using OMS.ViewModels.Services.SaleOrder.Edit.Request;
using OMS.ViewModels.Stocks.Edit.Common;
using devReports = OMS.Reports.Client;
using reportsConstants = OMS.Constants.Reports.ControlAlias;
using OMS.ViewModels.Core.Base.Message;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Customer.PaymentTerm;
using OMS.ViewModels.Manager.ReportDesigner.Edit;
using OMS.ViewModels.PricingManager.Interfaces.Models;
using OMS.ViewModels.PricingManager.Models.Events;
using OMS.ViewModels.PricingManager.Service;
using OMS.ViewModels.SaleOrder.Edit.CustomerLastSold.PopupWindow;
using OMS.ViewModels.SaleOrder.Edit.DiscountAuthentication;
using OMS.ViewModels.SaleOrder.Settings;
using OMS.ViewModels.ShipOrders;
using OMS.ViewModels.ECommerce.Shared.Products.Options.Swatch;
using OMS.ViewModels.Product.Shared.Options;
using OMS.ViewModels.Core.Messages.Order;
using OMS.ViewModels.Payments.Enums;
using OMS.ViewModels.Printer.Factories;
using OMS.ViewModels.SaleOrder.Edit.ChangeCurrency;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard.PopupWindow;
using OMS.ViewModels.SaleOrder.Edit.Signature;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.PickItems;
using OMS.ViewModels.ShipOrders.ScheduleList.Schedule.Popup.CreateEvent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Controls;
using EnumHelper = OMS.Utils.EnumHelper;
using Help = OMS.ViewModels.Core.Services.Help;
using ZXing;
using OMS.Reports.DataSources.Core;
using OMS.Domain.Models;
using OMS.Domain.Models.Printer;
using OMS.Domain.Shared.Models.Core.OrderItemPayment;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Order.Ship.Schedule;
using OMS.Models.Shared.Order.WillCall;
using OMS.Models.Shared.Propositions;
using OMS.ViewModels.ApplicationSettings;
using OMS.ViewModels.ECommerce.Shared.Products.MarkerWizard;
using OMS.ViewModels.Payments.Helpers;
using OMS.ViewModels.Payments.Interfaces;
using OMS.ViewModels.Payments.QuickTransaction;
using OMS.ViewModels.Product.Shared.Options.Swatch;
using OMS.ViewModels.SaleOrder.Edit.Settings;
using OMS.ViewModels.Schedule.Jobs;
using OMS.ViewModels.Shared.MarkerWizard;
using OMS.ViewModels.Shared.Services.Customer;
using MireDex.Client.Extensions;
using OMS.Domain.Models.Customer.HoldOn;
using DevExpress.Xpf.Layout.Native;
using DevExpress.Xpf.Scheduling;
using Flurl.Util;
using OMS.Client.Data.Mappings;
using OMS.Client.Data.Mappings.CoreMapper;
using OMS.Client.Data.Models;
using OMS.Client.Data.Models.CoreModel;
using OMS.Client.Data.Models.SaleOrderModel;
using OMS.Controls;
using OMS.Domain.Models.Measurements.ExchangeRate;
using OMS.Domain.Models.PriceCalculator;
using OMS.Domain.Models.Products.CateringSettings;
using OMS.Domain.Models.Schedule.Common;
using OMS.Domain.Models.SpecialProducts.SpecialProductSettings;
using OMS.Domain.Models.TransactionPanel;
using OMS.Domain.Shared.Models.Core.MaterialMerchandise.Base;
using OMS.Domain.Shared.Models.Core.Order;
using OMS.Domain.Shared.Models.Core.Settings;
using OMS.Insurance.Models.QuotingInsurance;
using OMS.Localization.Panels.ShipOrders.Edit;
using OMS.Managers.Configuration.CateringConfigurationManager;
using OMS.Managers.Configuration.CateringConfigurationManager.Services;
using OMS.Managers.Configuration.ProductConfigurationManager;
using OMS.Managers.Core.Payments.Observers;
using OMS.Models.Shared.Customer.Dto;
using OMS.Models.Shared.Customer.ExchangeRate;
using OMS.Models.Shared.Customer.Tag.CustomerTag;
using OMS.Models.Shared.CustomerPayment;
using OMS.Models.Shared.Discounts;
using OMS.Models.Shared.Invoice.mapper;
using OMS.Models.Shared.Measurements;
using OMS.Models.Shared.Order.Message;
using OMS.Models.Shared.PaymentAccount;
using OMS.Models.Shared.Popup;
using OMS.Models.Shared.PriceCalculator;
using OMS.Models.Shared.Pricing;
using OMS.Models.Shared.Pricing.Models;
using OMS.Models.Shared.Product.Option;
using OMS.Models.Shared.ProductionLine.ProductionOrderItem.OrderItemSplitItem;
using OMS.Models.Shared.Purchase;
using OMS.Models.Shared.Quote;
using OMS.Models.Shared.ReportExportSource;
using OMS.Models.Shared.SaleOrder.CustomerOrderSize;
using OMS.Models.Shared.Scheduler;
using OMS.Models.Shared.Setting;
using OMS.Models.Shared.ShipOrders;
using OMS.Models.Shared.SpecialProducts.Base;
using OMS.Models.Shared.TransactionPanel;
using OMS.Models.Shared.UnitOfMeasure;
using OMS.Quoting.Models;
using OMS.Resources.Controls;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.ReportManager;
using OMS.Shared.Common.Enums.SaleOrder.ActionsManagerPanel;
using OMS.Shared.Common.Enums.SaleOrderItem;
using OMS.Shared.Common.Enums.Schedule.SaleOrder;
using OMS.Shared.Common.Enums.Schedule.ShipOrder;
using OMS.Shared.Common.Enums.ShipOrderItem;
using OMS.Shared.Common.GetBarCode.Models;
using OMS.Shared.Common.Interfaces.FormLayout;
using OMS.Shared.Common.Interfaces.Models;
using OMS.Shared.Common.Interfaces.Printer;
using OMS.Shared.Common.Models.FormLayout;
using OMS.Shared.Common.Models.FormSettings;
using OMS.Shared.Common.Models.Printer;
using OMS.Shared.Common.Models.SpecialProduct;
using OMS.Shared.Common.Models.Stocks.Stock;
using OMS.ViewModels.Core.Base.Daily;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Popup;
using OMS.ViewModels.Core.Security;
using OMS.ViewModels.Cutter.ScheduleList.Schedule.Popup.CreateEvent;
using OMS.ViewModels.Customer.Caret;
using OMS.ViewModels.Customer.DetailedPanels.Carets;
using OMS.ViewModels.Customer.DetailedPanels.CaretUsageHistory;
using OMS.ViewModels.Customer.Edit.BarcodeLayoutSettings;
using OMS.ViewModels.Customer.Edit.RepairPickup;
using OMS.ViewModels.Customer.Edit.ZipPopup;
using OMS.ViewModels.Customer.ScheduleList;
using OMS.ViewModels.ECommerce.Shared.Products.Options;
using OMS.ViewModels.Events;
using OMS.ViewModels.Event;
using OMS.ViewModels.Event.EventArgs;
using OMS.ViewModels.Invoice.Add;
using OMS.ViewModels.Invoice.Edit;
using OMS.ViewModels.MaterialStorage.Edit.DetailedPanel.MaterialStorageProductionOrder;
using OMS.ViewModels.Messages;
using OMS.ViewModels.Order.Message;
using OMS.ViewModels.Payments.Services;
using OMS.ViewModels.Pos.Helpers;
using OMS.ViewModels.PricingManager.Edit;
using OMS.ViewModels.PricingManager.Edit.Package;
using OMS.ViewModels.PricingManager.PricingOverride;
using OMS.ViewModels.PricingManager.Sets.Edit;
using OMS.ViewModels.ProductionLine.ProductionOrders.Edit.CutMap;
using OMS.ViewModels.ProductionLine.ProductionOrders.List;
using OMS.ViewModels.ProductionLine.ProductionOrders.Popup;
using OMS.ViewModels.ProductionLine.ProductionOrders.Popup.ReceivePopup;
using OMS.ViewModels.ProductionLine.ProductionOrders.Popup.SearchPopup;
using OMS.ViewModels.ProductionLine.ProductionOrders.TabPanel;
using OMS.ViewModels.PurchaseOrder.EventArgs;
using OMS.ViewModels.PurchaseOrders.VendorBillItem;
using OMS.ViewModels.Quoting;
using OMS.ViewModels.Quoting.Event;
using OMS.ViewModels.SaleOrder.AdditionalOrderSummary;
using OMS.ViewModels.SaleOrder.Edit.CustomerBalanceInfo;
using OMS.ViewModels.SaleOrder.Edit.DispatchOrderAddress;
using OMS.ViewModels.SaleOrder.Edit.FreightModal;
using OMS.ViewModels.SaleOrder.Edit.Freight;
using OMS.ViewModels.SaleOrder.Edit.InvoiceDetailedPanel;
using OMS.ViewModels.SaleOrder.Edit.ItemAdjuster;
using OMS.ViewModels.SaleOrder.Edit.MarkerDetailedPanel.MarkerDetailedSettings.SplitPopup;
using OMS.ViewModels.SaleOrder.Edit.MarkerPopup;
using OMS.ViewModels.SaleOrder.Edit.Material;
using OMS.ViewModels.SaleOrder.Edit.Measurements;
using OMS.ViewModels.SaleOrder.Edit.Notification;
using OMS.ViewModels.SaleOrder.Edit.NumberSearchPopup;
using OMS.ViewModels.SaleOrder.Edit.OtherStoreTransfer;
using OMS.ViewModels.SaleOrder.Edit.RecoveryAndShippingCostPopup;
using OMS.ViewModels.SaleOrder.ExchangeItem;
using OMS.ViewModels.ScheduleComand.Interfaces;
using OMS.ViewModels.ScheduleComand.Managers;
using OMS.ViewModels.Sets.EventArgs;
using OMS.ViewModels.Shipping;
using OMS.ViewModels.Shipping.AquaShip;
using OMS.ViewModels.Shipping.ReturnToVendor;
using SaveAndSubmitResult = OMS.ViewModels.SaleOrder.Base.SaveAndSubmitResult;
using NotificationObject = MireDex.Client.ViewModels.NotificationObject;
using OMS.ViewModels.SaleOrder.Edit.PopupMessage;
using OMS.ViewModels.Services.Sale.Order.EventArgs;
using OMS.ViewModels.ShipOrders.ScheduleList.Instruction;
using OMS.ViewModels.WillCallWindow.Edit;
using OMS.Managers.Project.SaleOrder.Email;
using OMS.ViewModels.ECommerce.Events;
using OMS.Domain.Shared.Models.QueueManager;
using OMS.ECommerce.Models;
using OMS.Localization.Project.PC.SaleOrders;
using OMS.ViewModels.Core.Base.Commands;
using OMS.Controls.Scheduler;
using OMS.Domain.Models.Orders.Base;
using OMS.Shared.Common.Models.SalesOrders.ExternalLink;
using OMS.Shared.Common.NotificationManagers.EventArgs;
using OMS.ViewModels.Customer.ExchangeRate;
using OMS.ViewModels.InventoryMovement;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.ShipOrders.ScheduleList.Schedule.SearchResult;
using OMS.ViewModels.TransactionPanel.EventArgs;
using MessageBox = OMS.Controls.MessageBox;
using OMS.ViewModels.Services.WorkflowService;
using OMS.ViewModels.Core.Base.Messaging;
using OMS.ViewModels.Services.Calculator;
using OMS.ViewModels.SaleOrder.Edit.BarcodeSettings;
using OMS.ViewModels.SaleOrder.Edit.Space;
using OMS.Models.Shared.Products;
using OMS.ViewModels.Stocks.Edit;
using OMS.ViewModels.SaleOrder.Edit.OrderInfoSummary;
using OMS.ViewModels.SaleOrder.Edit.Schedule;
using DevExpress.XtraReports.UI;
using OMS.Shared.Common.Interfaces.Models.Order;
using Nest;
using SharpCompress.Archives;
using System.Resources;
using OMS.Utils.Extensions;
using OMS.Shared.Common.Models.SalesOrders.Notification;
using OMS.Domain.Models.Shipping.Dispatch;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager.ActionsLists;
using OMS.ViewModels.SaleOrder.ItemSummary.Interfaces;
using OMS.ViewModels.CA65.Commission;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.Shared.Common.Discount.Interfaces.Services;
using OMS.Shared.Common.Cache;
using OMS.Domain.Models.Customer.GiftCard;
using OMS.ViewModels.Commands.Commission;
using OMS.QuoteManager.Data.Mappings.SettingsMapping;
using OMS.CreditCard.Loggers.Enums;
using OMS.Shared.Common.Setting.Home;
using OMS.ViewModels.Core.Services.PrintServices;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel,
    SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel, ICanAttachFileViewModel, ISaleOrderViewModel, ICustomerHoldOrder,
    IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
{
    /// <summary>
    /// Plain auto-properties: assigning them raises no change notification, so bindings will not
    /// see later assignments.
    /// </summary>
    public SaleOrderType InitOrderTypeParam { get; set; }
    public IList<InitSaleOrderItemParamModel> RequestedItems { get; set; }
    public long?[] RequestedItemIds { get; set; }
    public TransactionPanelViewModel TransactionPanel
    {
        // Kept in a backing field, so replacing the panel does not mark the order modified.
        get => _transactionPanel;
        set => SetProperty(() => TransactionPanel, ref _transactionPanel, value);
    }
    public ObservableRangeCollection<CustomerAddressDto> ShippingAddresses
    {
        // Replacing the collection raises the change. Adding or removing addresses in the current
        // collection does not run this setter.
        get => _shippingAddresses;
        set => SetProperty(() => ShippingAddresses, ref _shippingAddresses, value);
    }

    /// <summary>
    /// Auto-property without notification. A UI bound to it will not refresh when code assigns it.
    /// </summary>
    public bool TakeCustomerNameFromShipTo { get; set; }
    public CustomerAddressDto SelectedShippingAddress
    {
        // The selected address lives on Model.AddressModel, not in a field of this view model.
        get => Model.AddressModel;
        // The setter does not store the value. It starts UpdateSelectedShippingAddressAsync and
        // returns before it finishes, and the getter reads Model.AddressModel. A read right after
        // assignment can still return the previous address, and the caller sees no failure from
        // the discarded task.
        set => UpdateSelectedShippingAddressAsync(value, true).Forget();
    }
    public ObservableRangeCollection<CustomerContactCardShortModel> ContactCardModels
    {
        // As with ShippingAddresses, only assigning a new collection goes through SetProperty.
        get => _contactCardModels;
        set => SetProperty(() => ContactCardModels, ref _contactCardModels, value);
    }

    public CustomerContactCardShortModel SelectedContactCardModel
    {
        // The selected phone card is stored on Model.PhoneContactCard.
        get => Model.PhoneContactCard;
        set
        {
            // The address text is rebuilt only when a different, non-null card is assigned.
            // Clearing the card to null leaves FormattedShippingAddress showing the previous
            // card's data.
            if (SetProperty(() => SelectedContactCardModel, () => Model.PhoneContactCard, Model, value) && value != null)
            {
                // OrderShippingAddress depends on the phone contact card, so the formatted text
                // and the OrderShippingAddress notification must follow the Model update made by
                // SetProperty just above.
                FormattedShippingAddress = AddressHelper.FormatOrderAddressEx(OrderShippingAddress, HideCustomerNameOnShipToAddress, local: false);
                RaisePropertyChanged(() => OrderShippingAddress);
            }
        }
    }
    public ObservableCollection<CustomerContactCardShortModel> ContactCards
    {
        // The full card list is separate from SelectedContactCard. Assigning this collection does
        // not change the selection.
        get => _contactCards;
        set => SetProperty(() => ContactCards, ref _contactCards, value);
    }

    /// <summary>
    /// Checked by ValidateSelectedContactCard in the "Info Tab" group, and only while RequiredEmail
    /// enables it. A failure reports EmailRequiredErrorMessage.
    /// </summary>
    [ActionRule(Action = nameof(ValidateSelectedContactCard), ErrorMessageCode = nameof(EmailRequiredErrorMessage), IsEnableValidationProperty = nameof(RequiredEmail), RuleGroup = "Info Tab")]
    public ObservableCollection<CustomerContactCardShortModel> SelectedContactCard
    {
        // Unlike SelectedContactCardModel, this selection lives in a view-model field and not on
        // Model.
        get => _selectedContactCard;
        set
        {
            // Only assigning a new collection runs this setter. Adding or removing cards in the
            // current collection never reaches OnSelectedContactCardsChanged.
            if (SetProperty(() => SelectedContactCard, ref _selectedContactCard, value))
            {
                // Assigning null updates the field and raises the change, but skips
                // OnSelectedContactCardsChanged.
                if (value != null)
                {
                    OnSelectedContactCardsChanged();
                }
            }
        }

    }
    public decimal SubTotal
    {
        // Reads as 0 while Model is null. The setter writes through Model, so it needs Model set.
        get => Model?.SubTotal ?? 0;
        set => SetProperty(() => SubTotal, () => Model.SubTotal, Model, value);
    }
    public decimal TotalWeight
    {
        // Unlike the shipping, truck, urgency and date setters below, this setter does not set
        // IsChanged. Assigning a weight alone does not mark the order modified.
        get => Model.TotalWeight;
        set => SetProperty(() => TotalWeight, () => Model.TotalWeight, Model, value);
    }
    public bool IsNewSaleOrder
    {
        get => Model.IsNewSaleOrder;
        // Like TotalWeight, a change here does not set IsChanged.
        set => SetProperty(() => IsNewSaleOrder, () => Model.IsNewSaleOrder, Model, value);
    }
    /// <summary>
    /// These expression-bodied properties are recomputed on every read and have no setter of their
    /// own. A binding refreshes them only when a change notification is raised for their own name.
    /// </summary>
    public bool CanCreateTenderOrder => Model.CanCreateTenderOrder;
    public bool CanChangeCustomer => Model.CanChangeCustomer;
    /// <summary>
    /// Mirrors IsAllowUpdate. When updates are not allowed, the shipping date cannot be changed
    /// either.
    /// </summary>
    public bool CanChangeShippingDate => IsAllowUpdate;
    public OrderDateSettingsModel OrderDateSettings => Model.OrderDateSettings;
    public bool TimeSelectorIsOpen
    {
        // Pure UI state in a backing field. It does not touch Model and does not set IsChanged.
        get => _tmeSelectorIsOpen;
        set => SetProperty(() => TimeSelectorIsOpen, ref _tmeSelectorIsOpen, value);
    }
    public bool IsAllowUpdate
    {
        // Assigning this does not set IsChanged. It is view state, not order data.
        get => _isAllowUpdate;
        set => SetProperty(() => IsAllowUpdate, ref _isAllowUpdate, value);
    }
    public bool ExpensesIsNotFullyApplied
    {
        // View state kept in a field. Changing it does not mark the order modified.
        get => _expensesIsNotFullyApplied;
        set => SetProperty(() => ExpensesIsNotFullyApplied, ref _expensesIsNotFullyApplied, value);
    }
    public string HoldOnNotification
    {
        // Stored on Model, but a change here does not set IsChanged.
        get => Model.HoldOnNotification;
        set => SetProperty(() => HoldOnNotification, () => Model.HoldOnNotification, Model, value);
    }
    public NameDto ShippingMethod
    {
        get => Model.ShippingMethod;
        set
        {
            // IsChanged is set only when SetProperty reports a different value, so assigning the
            // current method again does not mark the order modified. The same rule holds for the
            // setters of ShippingInstructions, TruckType, Urgent, CancelDate and PickupDate.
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
                // Copies the text into the split shipping info only while the split exists and its
                // own instructions are still null, so the first edit seeds it and later edits
                // leave it alone. For example, typing "Leave at dock" fills an empty split with
                // it. Changing the order text to "Gate 2" afterwards keeps "Leave at dock" on the
                // split.
                if (Model.SaleOrderSplitShippingInfo is { ShippingInstructions: null })
                    Model.SaleOrderSplitShippingInfo.ShippingInstructions = ShippingInstructions;
                IsChanged = true;
            }
        }
    }
    /// <summary>
    /// Required in the "Info Tab" group unless NotRequireTruckType is true, in which case a null
    /// truck type passes.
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
    public DateTime? CancelDate
    {
        get => Model.CancelDate;
        set
        {
            // Clearing the date to null counts as a change and marks the order modified, the same
            // as setting a date.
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
            // As with CancelDate, null is a valid value, and moving to or from null sets
            // IsChanged.
            if (SetProperty(() => PickupDate, () => Model.PickupDate, Model, value))
            {
                IsChanged = true;
            }
        }
    }
    /// <summary>
    /// The side-panel view models below are kept in backing fields. Assigning another instance
    /// raises the change for the panel property, but it never touches Model or IsChanged.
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
    /// <summary>
    /// Panel instance held in a field, typed to SaleOrderModel so it works against this order's
    /// model type.
    /// </summary>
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
