using System;
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Controls;
using OMS.Controls.Models.ControlsActions;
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
using OMS.ViewModels.Core.Base.Schedule;
using OMS.ViewModels.Core.Base.Validation;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Schedule.Helpers;
using OMS.Controls.UIActions.Transaction;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Managers.Base.Interfaces;
using OMS.ViewModels.Services.Interfaces;
using OMS.View.Core.View.Interfaces;
using DevExpress.Xpo;
using DevExpress.Mvvm.Native;
using MireDex.Client.Commands;
using OMS.Domain.Models;
using OMS.Domain.Models.SaleOrders;
using OMS.ECommerce.Models.CanceledCharge.Shared.Enums;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Helpers;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.Core.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Enums.Discount.Reason;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Carrier;
using OMS.Shared.Common.Models.ShippingRate;
using OMS.Shared.Common.Models.ThirdParty.Plugin;
using OMS.Quoting.Models.SaleOrder;
using OMS.ViewModels.Core.Validation.Rules;
using OMS.ViewModels.Core.Validation.Rules.Customers;
using OMS.ViewModels.Core.Validation.Rules.Inventory;
using OMS.ViewModels.Core.Validation.SaleOrder;
using OMS.ViewModels.Customer.Select;
using OMS.ViewModels.Eligibility.Models;
using OMS.ViewModels.Core.Validation.Rules.Promotion;
using OMS.ViewModels.Invoice.Manager;
using OMS.ViewModels.Printing.Models;
using OMS.ViewModels.PurchaseOrder.Order;
using OMS.ViewModels.PurchaseOrder.Partial;
using OMS.ViewModels.Requests.Edit;
using OMS.ViewModels.Requests.List;
using OMS.ViewModels.SalesOrders.Helpers;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.Mapping;
using OMS.ViewModels.SaleOrder.List.Helpers;
using OMS.ViewModels.SO.List;
using OMS.ViewModels.TransactionPanel;
using OMS.Domain.Models.Audit.Dictionaries;
using OMS.Shared.Common;
using OMS.ViewModels.Inventory.Base.Edit;
using OMS.Shared.Common.Discount.Extensions;
using OMS.ViewModels.Products.Interfaces;
using OMS.ViewModels.TransactionPanel.Edit;
using OMS.ViewModels.DiscountManagement.Shared.Models.Discount;
using OMS.Models.Shared.Dictionaries.Terms;
using OMS.Shared.Common.Models.Discount;
using OMS.Measurements;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Price;
using OMS.Server.ApiResponse.Shared.Models.Requests.ShippingRequests;
using OMS.Controls.Cells.ClipboardCopyContext.Enums;
using OMS.ViewModels.Core.Cells.ChooseOnCell.Enums;
using OMS.Managers;
using OMS.ViewModels.Core.Dialogs;
using VM.Core.MVVM.Dialogs.Dialogs.DialogInvoker.Args;
using VM.Core.MVVM.Dialogs.Dialogs.Mvvm.InitializationViewModel;
using VM.Core.MVVM.Dialogs.Dialogs.Mvvm.ViewModels.ResultViewModelWithFinish;
using OMS.ViewModels.Core.Dialogs.EditTransactionGridSettings;
using OMS.ViewModels.UnitOfMeasure.Selectors;
using OMS.Core.Extensions;
using OMS.View.Core.View.Columns.Interfaces;
using OMS.ViewModels.Common.Models;
using OMS.ViewModels.SecondarySales.Edit;
using OMS.Server.ApiResponse.Shared.Models.ActionResult;
using OMS.ViewModels.Core.Cells.NameCell;
using VM.Shared.Common.Discount.Enums;
using OMS.ViewModels.OMSAccounting.Common.Interfaces.AccountReceivable;
using OMS.ViewModels.OMSAccounting.Common.Interfaces.AccountReceivable.Models;
using OMS.Inventory.Manager;
using OMS.ViewModels.Core.Managers.Interfaces;
using OMS.ViewModels.Core.Validation.Rules.SerialNumber.Shared.Enum;
using OMS.ViewModels.DropShip.List.Common.Interfaces;
using OMS.ViewModels.Requests.Factories;
using OMS.ViewModels.SaleOrder.Edit.CommonSharedInfo;
using PriceModel = OMS.Domain.Models.Price.PriceModel;
using OMS.Model.ProductUom;
using OMS.Models.Shared.Dictionaries.BillToAccount;
using OMS.Shared.Common.Enums.Dictionaries.SalesRep;
using OMS.ViewModels.Managers.SaleOrder;
using OMS.ViewModels.Wait;
using OMS.ViewModels.Core.Cells.ChooseOnCell.Args;
using OMS.ViewModels.Core.Cells.ChooseOnCell.Base;
using ProductSettingsModel = OMS.Domain.Models.Products.Settings.ProductSettingsModel;
using OMS.Domain.Services.Cashier.Models;
using OMS.Inventory.Cube;
using OMS.ViewModels.Core.Base.Interfaces.Order.CustomerAssignment;
using OMS.ViewModels.Core.Base.Order.CustomerAssignment;
using OMS.ViewModels.Products.Select;
using OMS.ViewModels.ProductTracking.Grid;
using OMS.ViewModels.ProductTracking.List;
using OMS.View.Core.View.ColumnNames.Actions.Shared;
using OMS.ViewModels.Core.Factories.Interfaces;
using OMS.ViewModels.Core.Services.ChangeBomQuantity;
using OMS.Domain.Services.Warehouses;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.ViewModels.Core.Cells.ChooseOnCell;
using OMS.ViewModels.Core.Validation.Params;
using OMS.ViewModels.Freights.Models;
using OMS.ViewModels.SaleOrder.Edit.DialogsNew;
using OMS.ViewModels.SaleOrder.Edit.Models.Email;
using OMS.ViewModels.Requests.Models;
using OMS.ViewModels.Wait.InvoiceHeavyResource;
using OMS.ViewModels.Wait.OrderHeavyResource;
using OMS.Models.Shared.Dictionaries.Common.Models;
using OMS.Core;
using OMS.Inventory.AllocationJob;
using OMS.ViewModels.Core.Base.Interfaces.Order.Actions;
using OMS.ViewModels.Core.Services.Activity;
using OMS.Domain.Enums;
using OMS.Controls.Dialogs.Dialogs.Dialog;
using OMS.Core.Helpers;
using OMS.Domain.Base.Interfaces;
using OMS.ViewModels.Customer.Create;
using OMS.ViewModels.Customer.View;
using OMS.View.Core.View.BackStackView;
using OMS.ViewModels.Core.Wait;
using OMS.ViewModels.Requests.Base.Validation.Rules;
using OMS.Components.Export.Excel;
using ExcelColumn = OMS.Controls.Models.ExcelColumn;
using OMS.Managers.Remote.Interfaces;
using OMS.Models.Shared.Helpers.Extensions;
using OMS.Model.Customer;
using OMS.ViewModels.Core.Base.Interfaces.Activity;
using OMS.ViewModels.Core.Base.Interfaces.Cells.ChooseAddress;
using OMS.ViewModels.Core.Cells.ChooseOnCell.Address;
using OMS.ViewModels.Core.Cells.ChooseOnCell.Base.Args;
using OMS.ViewModels.Core.Cells.ChooseOnCell.Contact;
using OMS.ViewModels.Core.Dialogs.Dialogs;
using OMS.ViewModels.Core.Factories;
using OMS.ViewModels.Core.Services.SubModels;
using OMS.ViewModels.Functions;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Services.SubModels.Order;
using OMS.ViewModels.Models.OrderSource;
using OMS.ViewModels.OMSAccounting.Common.AccountingViewModels.Enums;
using OMS.ECommerce.Infrastructure.Services.Managers;
using OMS.ViewModels.Core.Validation.CashierReceiptAllocation.Rules;
using OMS.ViewModels.Shared;
using OMS.ViewModels.ECommerce.Adjustment;
using OMS.ViewModels.ECommerce.Adjustment.Helpers;
using OMS.ECommerce.Models.CustomerPickupMethod;
using OMS.ECommerce.Models.Transactions;
using OMS.Extensions.Core;
using OMS.ViewModels.Core.Cells.ChooseOnCell.ProductProperty;
using OMS.ViewModels.ProductProperty.Dictionaries;
using OMS.Model.Freight;
using OMS.ViewModels.Customer.Select.OrderCustomer;
using OMS.Shared.Common.Models.Campaigns;
using OMS.Resources.Properties;
using OMS.Core.Services;
using OMS.Core.FileSystem.FileManager;
using OMS.Date;
using OMS.ViewModels.Catalog;
using OMS.ViewModels.Core.Base.Interfaces.Payments;
using OMS.ViewModels.Core.OrderRequirements.Base.Interfaces;
using OMS.ViewModels.Core.Cells.ChooseOnCell.Cost;
using OMS.ViewModels.Core.Base.Interfaces.Customer;
using OMS.Dto.Customer;
using OMS.ViewModels.Core.Cells.PickOnCard.Customer;
using OMS.ViewModels.Core.Popups;
using OMS.ViewModels.Core.Validation.Rules.SaleOrder;
using OMS.ViewModels.ECommerce.Adjustment.Args;
using OMS.ViewModels.ECommerce.Adjustment.Enums;
using OMS.Domain.Models.Invoice.Dtos;
using OMS.ViewModels.Products.Columns;
using OMS.ViewModels.Products.Settings;
using OMS.ViewModels.Core.Services.BatchAllocation;
using OMS.ECommerce.Models.ShippingRate;
using OMS.Models.Schedule.Calendar.Helpers;
using OMS.ViewModels.Core.Managers.Base;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel, ICanAttachFileViewModel, ISaleOrderViewModel, ICustomerHoldOrder,
        IContainsMarkerDetailedPanel, ISyncEntityViewModel, IIdModel, ICalculateOrderTotal,
        IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        #region Properties

        /// <summary>
        /// Read straight from the model and no change notification is raised from here.
        /// </summary>
        public bool CanConvertToDraft => Model.CanConvertToDraft;

        public bool HoldOrder
        {
            get => Model.HoldOrder;
            set => SetProperty(() => HoldOrder, () => Model.HoldOrder, Model, value);
        }

        /// <summary>
        /// A plain property: changing it raises no PropertyChanged, so bound views do not refresh
        /// on their own.
        /// </summary>
        public bool CanUnHoldOrder { get; set; }

        public bool CanShipAndInvoice
        {
            get => _canShipAndInvoice;
            set => SetProperty(() => CanShipAndInvoice, ref _canShipAndInvoice, value);
        }

        public bool NeedReorganizeDiscount { get; set; }

        /// <summary>
        /// Returning null means no tooltip is shown. This text depends on HasSelectedItems, whose
        /// setter raises the change notification for it.
        /// </summary>
        public string CanCreateRequestTooltip
        {
            get
            {
                if (!HasSelectedItems)
                {
                    return "At least one item must be checked.";
                }

                return null;
            }
        }

        /// <summary>
        /// Only an estimate whose status is LNR, LNL or RC can be reopened, and a null status gives
        /// false. These three statuses also make IsShipped true, so every order that can be
        /// reopened here also reports itself as shipped.
        /// </summary>
        public bool CanReopenEstimate
        {
            get
            {
                return IsEstimate && SalesOrderStatus.HasValue
                       && (SalesOrderStatus == SaleOrderStatus.LNR || SalesOrderStatus == SaleOrderStatus.LNL
                                                                   || SalesOrderStatus == SaleOrderStatus.RC);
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
            set => SetProperty(() => NegativeInventorySubStatus, () => Model.NegativeInventorySubStatus, NegativeInventorySubStatus, value);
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

        /// <summary>
        /// Returns Goods when no model is loaded, so bindings never see a missing type.
        /// </summary>
        public SaleOrderType SaleOrderType
        {
            get => Model?.SaleOrderType ?? SaleOrderType.Goods;
            set => SetProperty(() => SaleOrderType, () => Model.SaleOrderType, Model, value);
        }

        public string SaleOrderTypeTabName
        {
            get => _saleOrderTypeTabName;
            set => SetProperty(() => SaleOrderTypeTabName, ref _saleOrderTypeTabName, value);
        }
        /// <summary>
        /// The transaction panel's order info is updated only when the value really changes, which
        /// keeps the panel's quoting status in step with the model.
        /// </summary>
        public SaleOrderQuotingStatus QuotingStatus
        {
            get => Model.QuotingStatus;
            set
            {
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
        /// Recomputed on every read and no change notification is raised from here, so bound views
        /// refresh it only when something else raises it.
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

        /// <summary>
        /// Besides the statuses covered by IsShipped(), LNL, LNR and RC also count as shipped. A
        /// null status is handled by the extension method, not here.
        /// </summary>
        public bool IsShipped
        {
            get => SalesOrderStatus.IsShipped() || SalesOrderStatus == SaleOrderStatus.LNL || SalesOrderStatus == SaleOrderStatus.LNR || SalesOrderStatus == SaleOrderStatus.RC;
        }

        /// <summary>
        /// Changing the SO date revalidates ShipmentDate because the shipment-date rule compares
        /// the two dates. Without that, an error on the shipment date would stay stale after the SO
        /// date moves.
        /// </summary>
        [RequiredRule("“SO Date” field is required", Order = 0, RuleGroup = "Info Tab")]
        public DateTime? SalesOrderDate
        {
            get => Model.SalesOrderDate;
            set
            {
                if (SetProperty(() => SalesOrderDate, () => Model.SalesOrderDate, Model, value))
                {
                    Validate(() => ShipmentDate);
                    // The order is marked changed only when the date really changed.
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Returns 0 when no model is loaded.
        /// </summary>
        public decimal TaxAmount
        {
            get => Model?.TaxAmount ?? 0;
            set => SetProperty(() => TaxAmount, () => Model.TaxAmount, Model, value);
        }

        /// <summary>
        /// The shipment date is required unless NotRequireShippingDate is set. The ordering check
        /// is looked up by the method name given as a string, so renaming ValidateShippingOrderDate
        /// means updating it here too.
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
                    // As with the SO date, assigning an equal value does not mark the order as
                    // changed.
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
        /// A plain property with no change notification.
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
                // The tooltip text is derived from this flag, so it is refreshed only when the
                // flag actually flips.
                if (SetProperty(() => HasSelectedItems, ref _hasSelectedItems, value))
                {
                    RaisePropertyChanged(() => CanCreateRequestTooltip);
                }
            }
        }

        /// <summary>
        /// The setter starts SetCustomerInternal without awaiting it. Because the getter reads
        /// Model.Customer, reading this property right after assigning it can still return the
        /// previous customer until that task updates the model.
        /// </summary>
        [RequiredRule("“Customer” field is required", Order = 0, RuleGroup = "Info Tab")]
        public CustomerShortDto SelectedCustomer
        {
            get => Model.Customer;
            set => SetCustomerInternal(value).Forget();
        }

        /// <summary>
        /// Null when no customer is selected.
        /// </summary>
        public long? CustomerId => SelectedCustomer?.Id;

        /// <summary>
        /// The ship-to first address line follows the buyer name and falls back to the customer's
        /// name when the buyer name is null or empty. For example, clearing the buyer name on an
        /// order for customer "Acme" sets Address1 to "Acme", or to null when no customer is
        /// selected. This runs only when the value actually changes, so assigning the same name
        /// leaves an Address1 edited elsewhere untouched.
        /// </summary>
        public string BuyerName
        {
            get => Model.BuyerName;
            set
            {
                if (SetProperty(() => BuyerName, () => Model.BuyerName, Model, value))
                {
                    if (string.IsNullOrEmpty(BuyerName))
                    {
                        OrderShippingAddress.Address1 = SelectedCustomer?.Name;
                    }
                    else
                    {
                        OrderShippingAddress.Address1 = BuyerName;
                    }
                    
                    // Address1 must be set before formatting, or the formatted text would show the
                    // old name.
                    FormattedShippingAddress = AddressHelper.FormatOrderAddressEx(OrderShippingAddress, HideCustomerNameOnShipToAddress);
                    // OrderShippingAddress was changed in place rather than replaced, so bindings
                    // to it are only refreshed by raising the notification here.
                    RaisePropertyChanged(() => OrderShippingAddress);

                    IsChanged = true;
                }
            }
        }

        public ObservableCollection<ShippingTypeDto> ShippingTypes
        {
            get => _shippingTypes;
            set => SetProperty(() => ShippingTypes, ref _shippingTypes, value);
        }
    }
}
