/*
 * Carries one purchase order between layers as an object serialized with Newtonsoft.Json: a header
 * with status fields, dates, money totals, display flags and related records, plus nested lines,
 * expenses, addresses, notes and custom data. Foreign-key ids such as VendorId, CurrencyId or
 * PaymentTermId are marked [JsonIgnore], so JSON carries the related objects while the ids stay in
 * memory. Properties tagged with EmailShortcut expose values under the named shortcut types. Two
 * getters derive billing and shipping text from OrderAddresses, and PurchaseOrderExpenseDto
 * describes one expense line.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Messaging;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.Vendor.ContactCard;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.LandedCost;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Models.Enums;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Dictionaries.Dimension;


namespace OMS.Models.Shared.PurchaseOrder;

/// <summary>
/// Header of the order; the interfaces it implements let shared code treat it as something holding
/// notes, currency, an address, labels, custom fields and similar parts.
/// </summary>
public class PurchaseOrderDto
    : BaseDto, ITargetNotes, ICategoryRelation, IBrandRelation, IContainsCurrency, IOrderWithCurrency, IHaveAddress, IEmailWithVendor, ILabelRelation, IEmailWithChecklist, IContainsCustomDictionary, IIdModel, IContainsCustomFields, IParentOrderItemCustomData, IPurchaseOrderLogDto, IAttentionNeededHeaderDto,
        IDocumentTagHeaderDto
{
    [EmailShortcut(EmailShortcutType.PONumber)]
    public string PONumber { get; set; }

    public PurchaseOrderStatus Status { get; set; }
    public PurchaseOrderBucket Bucket { get; set; }
    public PurchaseOrderSubStatus SubStatus { get; set; }
    public OrderHoldOnReason HoldOnReason { get; set; }
    public HoldOnStatus HoldOnStatus { get; set; }

    public CustomerHoldOnInfoDto CustomerHoldOnInfo { get; set; }

    /// <summary>
    /// Ignored by JSON in both directions, so a deserialized copy keeps this null even when the
    /// JSON contains a Vendor, and code that needs the id after a round trip has to set it again.
    /// </summary>
    [JsonIgnore] public long? VendorId { get; set; }

    [EmailShortcut(EmailShortcutType.VendorName)]
    public VendorListDto Vendor { get; set; }

    [JsonIgnore] public long? WarehouseId { get; set; }

    public WarehouseDto Warehouse { get; set; }

    [EmailShortcut(EmailShortcutType.VendorInvoiceNo)]
    public string VendorPONumber { get; set; }

    /// <summary>
    /// Read-only: takes the first OrderAddresses entry whose AddressType is Billing and returns its
    /// FormattedAddress. It is null when OrderAddresses is null or has no billing entry. JSON
    /// output includes it, but incoming JSON cannot set it.
    /// </summary>
    public string VendorBillingAddress => OrderAddresses?.FirstOrDefault(x => x.AddressType == AddressType.Billing)
        ?.FormattedAddress;

    [EmailShortcut(EmailShortcutType.PODate)] public DateTime? PODate { get; set; }

    public DateTime? ExpectedDate { get; set; }

    /// <summary>
    /// Preformatted expected-date text kept only in memory because [JsonIgnore] drops it. Nothing
    /// here builds it from ExpectedDate, so whoever fills the DTO must set it.
    /// </summary>
    [JsonIgnore]
    [EmailShortcut(EmailShortcutType.VendorExpectedDate)]
    public string ExpectedDateStrFormat { get; set; }
    /// <summary>
    /// Optional range around the expected date; the range, ExpectedDateMessage and
    /// ExpectedDateTimeFrameType are stored as given, and nothing here ties them to ExpectedDate.
    /// </summary>
    public DateTime? ExpectedDateFrom { get; set; }
    public DateTime? ExpectedDateTo { get; set; }
    public DateTime? CancelDate { get; set; }
    public string ExpectedDateMessage { get; set; }

    [EmailShortcut(EmailShortcutType.VendorExpectedDate)]
    public TimeFrameType ExpectedDateTimeFrameType { get; set; }

    /// <summary>
    /// The confirmed-date fields follow the same pattern as the expected-date ones, with their own
    /// range, message and time frame type.
    /// </summary>
    public DateTime? ConfirmedDate { get; set; }
    public DateTime? ConfirmedDateFrom { get; set; }
    public DateTime? ConfirmedDateTo { get; set; }
    public string ConfirmedDateMessage { get; set; }

    public TimeFrameType ConfirmedDateTimeFrameType { get; set; }

    /// <summary>
    /// The money figures are plain stored values; this class never recomputes Total, OpenBalance or
    /// ItemsTotal from items, expenses or payments, so they match those lists only if the producer
    /// keeps them in step.
    /// </summary>
    public decimal PaidAmount { get; set; }

    public DateTime? LastPaymentDate { get; set; }

    public decimal OpenBalance { get; set; }

    public decimal? WriteOffAmount { get; set; }

    public decimal DepositAmount { get; set; }

    public decimal? DepositPercent { get; set; }

    public decimal Total { get; set; }

    public decimal ItemsTotal { get; set; }

    public decimal ExpensesTotal { get; set; }

    public string TermsAndConditions { get; set; }

    public bool IsDropShip { get; set; }

    [EmailShortcut(EmailShortcutType.CompanyName)]
    public string CompanyNameSettings { get; set; }

    /// <summary>
    /// Same lookup as VendorBillingAddress but for AddressType.ShippingAddress; if several entries
    /// match, only the first is used.
    /// </summary>
    [EmailShortcut(EmailShortcutType.ShippingAddress)]
    public string ShippingAddress =>
        OrderAddresses?.FirstOrDefault(x => x.AddressType == AddressType.ShippingAddress)?.FormattedAddress;

    [JsonIgnore] public long? TruckTypeId { get; set; }
    [EmailShortcut(EmailShortcutType.TruckType)] public NameDto TruckType { get; set; }

    public long? ShippingZoneId { get; set; }
    public bool ShippingZoneManuallySet { get; set; }
    public NameDto ShippingZone { get; set; }

    public DateTime? RequestedPickupDate { get; set; }

    public int OpenUserTasksCount { get; set; }
    public int CompletedUserTasksCount { get; set; }
    public bool RequireVendorAcknowledgment { get; set; }
    public bool SendEmailWithPrices { get; set; }
    public bool DisplayOnPoPdfCustomerNameFromLinkedSo { get; set; }
    public bool DisplayExpensesOnPDF { get; set; }
    public bool ShowOrderTotalOnPurchaseOrderPdf { get; set; }
    public bool ShowItemAmountOnPurchaseOrderPdf { get; set; }
    public bool AutomaticEmailConfirmation { get; set; }
    public bool RequireTruckType { get; set; }
    public bool RequireShippingDate { get; set; }
    public string Barcode { get; set; }
    public long? CreatedById { get; set; }

    [EmailShortcut(EmailShortcutType.POCreatedByName)]
    public string CreatedBy { get; set; }

    [JsonIgnore]
    public long? PaymentTermId { get; set; }
    public PaymentTermDto PaymentTerm { get; set; }
    public bool AddressFromSaleOrder { get; set; }
    public DateTime? DueDate { get; set; }
    public bool Consignment { get; set; }

    [JsonIgnore] 
    public long? CurrencyId { get; set; }
    public CurrencyDto Currency { get; set; }
    
    public decimal? ExchangeRate { get; set; }

    [EmailShortcut(EmailShortcutType.OrderModifications)]
    public string OrderModifications => string.Empty;
    public bool HasLinkedSaleOrders { get; set; }

    public DraftItemReceiptShortInfo DraftItemReceiptShortInfo { get; set; }

    public bool HasClt { get; set; }

    public bool LandedCostWasAdded { get; set; }

    public bool CanCreateSaleOrderFromPo { get; set; }

    public bool CanConvertToDraft { get; set; }
    public decimal? TotalWeight { get; set; }
    public OrderPaymentTermSettingsDto OrderPaymentTermSettings { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }

    public List<BrandDto> Brands { get; set; }

    public List<NameDescriptionDto> Categories { get; set; }

    public IList<VendorContactCardShortDto> ContactCards { get; set; }

    public IList<PurchaseOrderItemDto> PurchaseOrderItems { get; set; }

    public IList<PurchaseOrderExpenseDto> PurchaseOrderExpenses { get; set; }

    public IList<OrderAddressDto> OrderAddresses { get; set; }

    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }

    public IList<CustomFieldValueModel> CustomFields { get; set; }

    public List<LabelDto> Labels { get; set; }

    public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }

    [EmailShortcut(EmailShortcutType.POCreatedByName)]
    public string UserName { get; set; }

    public bool IsDeleted { get; set; }

    public RelatedOrderStateDto RelatedOrderState { get; set; }

    [JsonIgnore] public long? OrderChecklistId { get; set; }

    public OrderChecklistDto OrderChecklist { get; set; }
    public bool ChecklistOnlyForReceipt { get; set; }

    /// <summary>
    /// Checklist title and log exist for in-process use such as email shortcuts; [JsonIgnore] means
    /// both are lost when the DTO is serialized.
    /// </summary>
    [EmailShortcut(EmailShortcutType.POChecklistTitle)]
    [JsonIgnore]
    public string ChecklistTitle { get; set; }


    [EmailShortcut(EmailShortcutType.POChecklistLog)]
    [JsonIgnore]
    public string ChecklistLog { get; set; }
    /// <summary>
    /// Starts as an empty list so callers can enumerate it on a new instance without a null check.
    /// </summary>
    public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();
    /// <summary>
    /// The three Can flags default to true, so a new DTO, or JSON that omits them, allows changing
    /// truck type, expected date and ship-to until a producer sets them false.
    /// </summary>
    public bool CanChangeTruckType { get; set; } = true;
    public bool CanChangeExpectedDate { get; set; } = true;
    public bool CanChangeShipTo { get; set; } = true;

    public long? BasedOnPurchaseOrderId { get; set; }

    public long? TagId { get; set; }
    public string TagName { get; set; }
    public string TagColor { get; set; }
    public string TagHighlightColor { get; set; }

    public long? AttentionNeededReasonId { get; set; }
    public string AttentionNeededReasonName { get; set; }
    public string AttentionNeededReasonDescription { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }

    public long? CreatedFromShippingRouteId { get; set; }

    public string CreatedFromShippingRouteNumber {get;set;}

    /// <summary>
    /// Returns PONumber, which may be null.
    /// </summary>
    public override string ToString()
    {
        return PONumber;
    }
}

/// <summary>
/// One expense line of a purchase order, linked by PurchaseOrderId and holding a chart of account
/// object; ChartOfAccountId is JSON-ignored like the header ids.
/// </summary>
public class PurchaseOrderExpenseDto : BaseDto
{
    public long? PurchaseOrderId { get; set; }

    [JsonIgnore] public long? ChartOfAccountId { get; set; }

    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

    public decimal? Amount { get; set; }

    public string Memo { get; set; }
    public bool CreateLandedCost { get; set; }
    public IList<NameDto> Bills { get; set; }
    public bool ShowOnPdf { get; set; }

    /// <summary>
    /// Bills starts empty, so a new expense has a null list only if a caller or JSON sets one.
    /// </summary>
    public PurchaseOrderExpenseDto()
    {
        Bills = new List<NameDto>();
    }
}
