/*
 * Holds one purchase order as the domain layer passes it around: header fields, vendor, dates,
 * money totals, statuses, addresses, line items, expenses, notes, custom data and display flags.
 * Most members are plain settable properties. A few read-only ones derive a display string or the
 * vendor Id from another property on each read. [EmailShortcut] tags properties with an
 * EmailShortcutType, and [ComparerFormat] gives some of them a template code for plain-text
 * comparison. PurchaseOrderComparer compares two instances, reading OrderItems with each line's Id
 * and Notes, and passing the whole model to SmartComparer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.UserTask;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Messaging;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Comparer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Models.Order;

namespace OMS.Domain.Models.PurchaseOrders;

/// <summary>
/// The interfaces let email, note, currency, custom dictionary and custom field code work with this
/// model through shared contracts; Clone meets ICloneable.
/// </summary>
public class PurchaseOrderModel : IdModel, ICloneable, IEmailWithChecklist, IEmailWithVendor, 
    IBaseOrderModel<PurchaseOrderItemShortModel>, IParentOrderItemCustomData, IOrderNoteSource, 
    IOrderWithCurrency, IContainsCustomDictionary, IContainsCustomFields
{
    /// <summary>
    /// Starts as an empty dictionary keyed by EmailShortcutType, so a new instance can be read
    /// without a null check; a setter can still replace it.
    /// </summary>
    public IDictionary<EmailShortcutType, string> ReportPaths { get; set; } = new Dictionary<EmailShortcutType, string>();

    // Do not include null initializations in constructor
    public PurchaseOrderModel()
    {
        // OrderItems starts empty; PurchaseOrderComparer loops over it on both versions without a
        // null check, so it must not be set to null before a comparison.
        OrderItems = new List<PurchaseOrderItemShortModel>();
    }

    /// <summary>
    /// Indicates whether is new (transient) PurchaseOrder or not
    /// </summary>
    public bool IsNew { get; set; }

    public string? TermsAndConditions { get; set; }

    /// <summary>
    /// Number is also what ToString returns, so a null Number gives a null string.
    /// </summary>
    [EmailShortcut(EmailShortcutType.NumberPO)]
    public string? Number { get; set; }

    public decimal SubTotal { get; set; }

    public bool IsDraft { get; set; }

    /// <summary>
    /// Vendor is the source of the computed VendorId; clearing it clears VendorId too.
    /// </summary>
    [EmailShortcut(EmailShortcutType.PurchaseOrderDocumentEmailVendor)]
    public VendorListDto? Vendor { get; set; }

    public WarehouseDto Warehouse { get; set; }

    [EmailShortcut(EmailShortcutType.VendorPONumber)]
    public string? VendorPONumber { get; set; }

    public string? VendorBillingAddress { get; set; }

    [EmailShortcut(EmailShortcutType.PODate)]
    public DateTime? PODate { get; set; }

    public OrderDateModel? ExpectedDate { get; set; }

    /// <summary>
    /// Recomputed from ExpectedDate on every read through DateFromToHelper.GetDateAndTime; it has
    /// no setter, so change ExpectedDate to change it.
    /// </summary>
    [EmailShortcut(EmailShortcutType.ExpectedDateAndTime)]
    [ComparerFormat(TemplateCode = "ExpectedDateChangingComparison", FormattingType = ComparerFormattingType.PlainText)]
    public string? ExpectedDateTimeInfo => DateFromToHelper.GetDateAndTime(ExpectedDate);

    public OrderDateModel? ConfirmedDate { get; set; }

    /// <summary>
    /// CancelDate is a plain date, with no derived string or template code, unlike the two dates
    /// around it.
    /// </summary>
    public DateTime? CancelDate { get; set; }

    /// <summary>
    /// Same pattern as ExpectedDateTimeInfo, derived from ConfirmedDate on each read; it has a
    /// comparison template but no email shortcut.
    /// </summary>
    [ComparerFormat(TemplateCode = "ConfirmedDateChangingComparison", FormattingType = ComparerFormattingType.PlainText)]
    public string? ConfirmedDateTimeInfo => DateFromToHelper.GetDateAndTime(ConfirmedDate);

    /// <summary>
    /// The money fields below are stored as set; nothing in this class ties PaidAmount,
    /// OpenBalance, WriteOffAmount or the deposit to Total.
    /// </summary>
    public decimal PaidAmount { get; set; }

    public decimal OpenBalance { get; set; }

    public decimal? WriteOffAmount { get; set; }

    public decimal DepositAmount { get; set; }

    /// <summary>
    /// DepositPercent is nullable while DepositAmount is not, so a missing percent reads as null
    /// but a missing amount as zero.
    /// </summary>
    public decimal? DepositPercent { get; set; }

    /// <summary>
    /// Of the money fields, only Total carries a comparison template code.
    /// </summary>
    [ComparerFormat(TemplateCode = "OrderTotalChangedComparison", FormattingType = ComparerFormattingType.PlainText)]
    public decimal Total { get; set; }

    /// <summary>
    /// ItemsTotal and ExpensesTotal are stored apart from Total; nothing here sums them.
    /// </summary>
    public decimal ItemsTotal { get; set; }

    public decimal ExpensesTotal { get; set; }

    public bool IsDropShip { get; set; }

    /// <summary>
    /// TruckType is tagged for email, while the name string below is the one with a comparison
    /// template.
    /// </summary>
    [EmailShortcut(EmailShortcutType.TruckType)]
    public NameDto TruckType { get; set; }

    /// <summary>
    /// Null when TruckType is null, because of the null-conditional read; otherwise the type's
    /// Name, read fresh each time.
    /// </summary>
    [ComparerFormat(TemplateCode = "TruckTypeChangedComparison", FormattingType = ComparerFormattingType.PlainText)]
    public string TruckTypeName => TruckType?.Name;

    public NameDto? ShippingZone { get; set; }

    /// <summary>
    /// Set independently of ShippingZone; nothing here changes it when ShippingZone is assigned.
    /// </summary>
    public bool ShippingZoneManuallySet { get; set; }

    public DateTime? RequestedPickupDate { get; set; }

    /// <summary>
    /// Status, bucket, sub-status and the hold-on fields are separate values; this class does not
    /// keep them consistent with one another.
    /// </summary>
    public PurchaseOrderStatus Status { get; set; }

    public PurchaseOrderBucket PurchaseOrderBucket { get; set; }

    public PurchaseOrderSubStatus SubStatus { get; set; }

    public OrderHoldOnReason HoldOnReason { get; set; }

    public HoldOnStatus HoldOnStatus { get; set; }

    public CustomerHoldOnInfoModel CustomerHoldOnInfo { get; set; }

    public string? CompanyNameFromSettings { get; set; }

    [EmailShortcut(EmailShortcutType.PurchaseOrderShippingAddress)]
    public string? ShippingAddress { get; set; }

    /// <summary>
    /// Shipping Address related to this Purchase Order
    /// </summary>
    public OrderAddressDto? OrderShippingAddress { get; set; }

    /// <summary>
    /// Billing Address related to this Purchase Order
    /// </summary>
    public OrderAddressDto? OrderBillingAddress { get; set; }

    /// <summary>
    /// List of PO Line Items
    /// </summary>
    public IList<PurchaseOrderItemShortModel> OrderItems { get; set; }

    /// <summary>
    /// List of Expenses related to this Order
    /// </summary>
    public IList<PurchaseOrderExpenseModel>? PurchaseOrderExpenses { get; set; }

    /// <summary>
    /// The attributes set on the order.
    /// </summary>
    public ObservableCollection<OMS.Models.Shared.PurchaseOrder.PurchaseOrderPoAttributeItemShortModel> PopAttributes { get; set; }

    /// <summary>
    /// List of Labels applied to this Purchase Order
    /// </summary>
    public List<LabelDto> Labels { get; set; }

    /// <summary>
    /// ContactCards, OpenUserTasks and the other collections without an initializer are null until
    /// set.
    /// </summary>
    public VendorContactCardShortModel[] ContactCards { get; set; }

    /// <summary>
    /// Stored apart from OpenUserTasks and not computed from the list's length.
    /// </summary>
    public int OpenUserTasksCount { get; set; }

    public IList<UserTaskListItemModel> OpenUserTasks { get; set; }

    public int CompletedUserTasksCount { get; set; }

    /// <summary>
    /// The Can* flags are plain values; nothing in this model blocks a change when they are false.
    /// </summary>
    public bool CanChangeTruckType { get; set; }

    public bool CanChangeShipTo { get; set; }

    public bool CanChangeExpectedDate { get; set; }

    public bool RequireVendorAcknowledgment { get; set; }

    public bool SendEmailWithPrices { get; set; }

    public bool DisplayOnPoPdfCustomerNameFromLinkedSo { get; set; }

    public bool DisplayExpensesOnPDF { get; set; }

    public bool ShowOrderTotalOnPurchaseOrderPdf { get; set; }

    public bool ShowItemAmountOnPurchaseOrderPdf { get; set; }

    public bool AutomaticEmailConfirmation { get; set; }

    public string? Barcode { get; set; }

    /// <summary>
    /// RequireTruckType and RequireShippingDate are stored flags; this class does not check
    /// TruckType or a date against them.
    /// </summary>
    public bool RequireTruckType { get; set; }

    public bool RequireShippingDate { get; set; }

    [EmailShortcut(EmailShortcutType.OrderModifications)]
    public string OrderModifications { get; set; }

    public ObservableCollection<OrderNoteModel> Notes { get; set; }

    public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }

    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    
    public IList<CustomFieldValueModel> CustomFields { get; set; }

    public bool UpdateVendorListCost { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }

    public long? CreatedById { get; set; }

    public string? CreatedBy { get; set; }
    
    public PaymentTermDto PaymentTerm { get; set; }

    public bool AddressFromSaleOrder { get; set; }
    
    public DateTime? DueDate { get; set; }
    public bool Consignment { get; set; }
    
    /// <summary>
    /// Currency and ExchangeRate are stored side by side; a null ExchangeRate stays null, with no
    /// default rate applied here.
    /// </summary>
    public CurrencyDto Currency { get; set; }

    public decimal? ExchangeRate { get; set; }

    public bool HasLinkedSaleOrders { get; set; }
    public DraftItemReceiptShortInfo DraftItemReceiptShortInfo { get; set; }
    public bool HasClt { get; set; }
    public bool LandedCostWasAdded { get; set; }

    public bool CanCreateSaleOrderFromPo { get; set; }

    public bool CanConvertToDraft { get; set; }

    public decimal? TotalWeight { get; set; }

    public OrderChecklistDto OrderChecklist { get; set; }

    public bool ChecklistOnlyForReceipt { get; set; }

    public OrderPaymentTermSettingsDto OrderPaymentTermSettings { get; set; }

    [EmailShortcut(EmailShortcutType.UserName)]
    public string? UserName { get; set; }

    public long? BasedOnPurchaseOrderId { get; set; }
    
    /// <summary>
    /// Returns Number, so an order without a number prints as null.
    /// </summary>
    public override string ToString()
    {
        return Number;
    }

    #region Calculated fields
    
    /// <summary>
    /// Computed on each read from Vendor and null when Vendor is null; it has no setter, so assign
    /// Vendor instead.
    /// </summary>
    public long? VendorId => Vendor?.Id;

    /// <summary>
    /// Apart from VendorId, the members in this region are ordinary settable properties, not
    /// computed ones.
    /// </summary>
    [EmailShortcut(EmailShortcutType.CompanyNameSettings)]
    public string? CompanyNameSettings { get; set; }

    public bool IsDeleted { get; set; }

    public RelatedOrderStateDto RelatedOrderState { get; set; }

    /// <summary>
    /// The tag's Id, name and colors are flattened onto the order as separate values.
    /// </summary>
    public long? TagId { get; set; }
    public string? TagName { get; set; }
    public string? TagColor { get; set; }
    public string? TagHighlightColor { get; set; }

    /// <summary>
    /// The attention-needed reason is flattened the same way, with its creator's name and creation
    /// date.
    /// </summary>
    public long? AttentionNeededReasonId { get; set; }
    public string? AttentionNeededReasonName { get; set; }
    public string? AttentionNeededReasonDescription { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string? AttentionNeededUserName { get; set; }

    public long? CreatedFromShippingRouteId { get; set; }
    public string? CreatedFromShippingRouteNumber { get; set; }

    /// <summary>
    /// Checklist title and log are tagged for email use; nothing in this class fills them from
    /// OrderChecklist.
    /// </summary>
    [EmailShortcut(EmailShortcutType.ChecklistTitle)]
    public string? ChecklistTitle { get; set; }
    [EmailShortcut(EmailShortcutType.ChecklistLog)]
    public string? ChecklistLog { get; set; }

    #endregion

    /// <summary>
    /// The estimate files kept with the order.
    /// </summary>
    public IList<EstimateFileModel> EstimateFiles { get; set; } = new List<EstimateFileModel>();

    /// <summary>
    /// Set for a save that leaves the order's container load links as they are.
    /// </summary>
    public bool SkipCLT { get; set; }

    /// <summary>
    /// The site (warehouse) the order belongs to.
    /// </summary>
    public long? SiteId { get; set; }

    /// <summary>
    /// The ship-to address printed on the order.
    /// </summary>
    public OrderAddressDto? PrintShippingAddress { get; set; }

    /// <summary>
    /// The vendor contact the order's addresses are taken from.
    /// </summary>
    public long? VendorContactId { get; set; }

    /// <summary>
    /// The saved shipping address of the order, when it has its own.
    /// </summary>
    public long? ShippingAddressId { get; set; }

    /// <summary>
    /// The ship-to options of the customer a drop-ship order is sold to.
    /// </summary>
    public SellToCustomerShipToOptionsModel SellToCustomerShipToOptions { get; set; } = new();

    public string? ShipToCode { get; set; }

    /// <summary>
    /// Another user has the order open.
    /// </summary>
    public bool IsOpenByAnotherUser { get; set; }

    /// <summary>
    /// The receipt order the order was received with.
    /// </summary>
    public long? ReceiveOrderId { get; set; }

    /// <summary>
    /// Returns the DeepClone extension's result as object, so callers cast it back to
    /// PurchaseOrderModel.
    /// </summary>
    public object Clone()
    {
        return this.DeepClone();
    }
}
