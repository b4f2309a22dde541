/*
 * Carries the full editable state of a sale order as a Newtonsoft-serialized DTO: header data,
 * dates, status enums, money totals, permission flags, nested lookup DTOs and line-item lists.
 * Most references come in pairs: a nullable foreign-key id marked [JsonIgnore] and a nested DTO
 * that is serialized, so JSON carries the nested object rather than the raw id. EmailShortcut
 * attributes tag the properties whose values can fill email template shortcuts, and some of them
 * reach into a nested property by name. CleanForPublic strips identifiers in place before the
 * object is exposed publicly, and ToString yields the order number.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Check;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Messaging;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder.Questions;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder;

/// <summary>
/// The public properties below are what the long interface list is satisfied by, so renaming or
/// retyping a property that one of those interfaces declares breaks compilation.
/// </summary>
public class SaleOrderFullEditDto : BaseDto, ISaleOrderLogDto, IDiscountableOrder, IContainsZone, ICategoryRelation, IBrandRelation, ILabelRelation, IContainsCurrency, IOrderWithCurrency, IHaveAddress, IContainsCustomDictionary, IContainsCustomFields, IEmailOrderWithUser, IEmailWithCustomer, IParentOrderItemCustomData, IAltSalesRepRelation, IAttentionNeededHeaderDto, IDocumentTagHeaderDto
{
    /// <summary>
    /// Only three collections are created here, and OpenUserTasks and ExcludedReturnLineIds get
    /// theirs through initializers. Every other list, such as ContactCards, Notes, Expenses or
    /// PaymentParts, starts null, so readers must check for null. CleanForPublic enumerates
    /// SaleOrderItems directly, and this constructor gives it a non-null empty list unless a caller
    /// later assigns null.
    /// </summary>
    public SaleOrderFullEditDto()
    {
        SaleOrderItems = new List<SaleOrderItemDto>();
        CanAddIntoExistingPOFromSOModels = new List<AddIntoExistingPurchaseOrderModel>();
        LandedOrderLinkedToDocuments = new List<LandedCostOrderLinkedDocumentModel>();
    }

    /// <summary>
    /// Newtonsoft's JsonIgnore skips a property in both directions, so this id is neither written
    /// to nor read from JSON. A client sees only BasedOnOrder, and after deserialization the id
    /// stays null unless server code sets it. The same pairing repeats for the other [JsonIgnore]
    /// ids below.
    /// </summary>
    [JsonIgnore]
    public long? BasedOnOrderId { get; set; }
    public SaleOrderShortDto BasedOnOrder { get; set; }
    [JsonIgnore]
    public long? CustomerId { get; set; }

    /// <summary>
    /// Unlike the ignored ids, this id is serialized and round-trips through JSON.
    /// </summary>
    public long? ECommerceChannelId { get; set; }

    public bool IsFromEcp { get; set; }


    /// <summary>
    /// CustomerFullName is taken from the customer object itself, while the other three shortcuts
    /// pick one property of CustomerShortDto through InnerPropertyName. Because that name comes
    /// from nameof, a rename in CustomerShortDto stays in step or fails to compile.
    /// </summary>
    [EmailShortcut(EmailShortcutType.CustomerFullName)]
    [EmailShortcut(EmailShortcutType.FirstName, InnerPropertyName = nameof(CustomerShortDto.FirstName))]
    [EmailShortcut(EmailShortcutType.LastName, InnerPropertyName = nameof(CustomerShortDto.LastName))]
    [EmailShortcut(EmailShortcutType.MiddleName, InnerPropertyName = nameof(CustomerShortDto.MiddleName))]
    public CustomerShortDto Customer { get; set; }

    /// <summary>
    /// One value answers two shortcut types, OrderNumber and SONumber.
    /// </summary>
    [EmailShortcut(EmailShortcutType.OrderNumber)]
    [EmailShortcut(EmailShortcutType.SONumber)]
    public string Number { get; set; }

    [EmailShortcut(EmailShortcutType.SODate)]
    [EmailShortcut(EmailShortcutType.SaleOrderDateWithTime)]
    public DateTime? SalesOrderDate { get; set; }
    public DateTime? DateOfProcessing { get; set; }
    public DateTime? ShipmentDate { get; set; }
    public DateTime? ShipmentDateFrom { get; set; }
    public DateTime? ShipmentDateTo { get; set; }

    public DateTime? POSInvoiceDate { get; set; }

    /// <summary>
    /// Computed on every read from ShipmentDate, ShipmentDateFrom, ShipmentDateTo,
    /// ShipmentDateTimeFrameType and ShipmentDateMessage through DateFromToHelper.GetDateAndTime,
    /// so it holds no state of its own and follows any change to those fields. [JsonIgnore] keeps
    /// it out of JSON.
    /// </summary>
    [EmailShortcut(EmailShortcutType.ShippingDateInfo)]
    [JsonIgnore]
    public string ShippingDateTimeInfo => DateFromToHelper.GetDateAndTime(ShipmentDate, ShipmentDateFrom, ShipmentDateTo, ShipmentDateTimeFrameType, ShipmentDateMessage);


    public string ShipmentDateMessage { get; set; }
    public long? ShippingTypeId { get; set; }
    public ShippingTypeDto ShippingType { get; set; }
    public string BuyerName { get; set; }
    public long? CountryId { get; set; }
    public NameDto Country { set; get; }
    public long? CarrierId { get; set; }
    public CarrierDto Carrier { get; set; }
    /// <summary>
    /// Non-nullable enum, so an instance that never sets it passes the enum's zero value to the
    /// helper above.
    /// </summary>
    public TimeFrameType ShipmentDateTimeFrameType { get; set; }
    [JsonIgnore]
    public long? TruckTypeId { get; set; }
    [EmailShortcut(EmailShortcutType.ShippingTruckType)]
    public NameDto TruckType { get; set; }

    [JsonIgnore]
    public long? ShipToId { get; set; }
    /// <summary>
    /// The shortcut reads the FormattedAddress property of the nested DTO rather than the DTO
    /// itself. CustomerShippingAddressModel below carries the address as a separate object with no
    /// shortcut.
    /// </summary>
    [EmailShortcut(EmailShortcutType.Address, InnerPropertyName = nameof(FormattedAddressDto.FormattedAddress))]
    public FormattedAddressDto CustomerShippingAddress { get; set; }
    public CustomerAddressDto CustomerShippingAddressModel { get; set; }

    [JsonIgnore]
    public long? PhoneContactCardId { get; set; }
    public CustomerContactCardShortDto PhoneContactCard { get; set; }
    [JsonIgnore]
    public long? PhoneContactGroupId { get; set; }
    public CustomerContactCardShortDto PhoneContactGroup { get; set; }

    public string ShippingAddress { get; set; }
    public DateTime? CancelDate { get; set; }
    public DateTime? PickupDate { get; set; }

    public string TermsAndConditions { get; set; }

    /// <summary>
    /// Money fields are decimal, so sums and rates avoid binary floating-point rounding. The
    /// non-nullable ones read as 0 when JSON omits them, while the nullable ones further down keep
    /// null apart from an explicit 0.
    /// </summary>
    public decimal SubTotal { get; set; }
    public decimal TaxAmount { get; set; }

    [JsonIgnore]
    public long? TaxItemId { get; set; }
    public TaxItemDto TaxItem { get; set; }
    public decimal TaxRate { get; set; }
    public decimal TotalWeight { get; set; }
    /// <summary>
    /// The format string follows .NET composite formatting: with an en-US culture, a Total of
    /// 1234.5 renders as $1,234.50.
    /// </summary>
    [EmailShortcut(EmailShortcutType.Total, "${0:N2}")]
    public decimal Total { get; set; }
    public string Email { get; set; }


    public SaleOrderStatus Status { get; set; }
    public bool PrintedRoute { get; set; }
    public bool HasRoute { get; set; }
    public SaleOrderQuotingStatus QuotingStatus { get; set; }
    public SaleOrderSubStatus SubStatus { get; set; }
    public SaleOrderBucket Bucket { get; set; }
    public OrderHoldOnReason HoldOnReason { get; set; }
    public HoldOnStatus HoldOnStatus { get; set; }
    /// <summary>
    /// Nullable, unlike Status, so "no value recorded" is distinguishable from the enum's zero
    /// member.
    /// </summary>
    public SaleOrderStatus? PreHoldStatus { get; set; }
    public SaleOrderInventoryStatus InventoryStatus { get; set; }
    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

    [EmailShortcut(EmailShortcutType.CustomerPO)]
    public string CustomerPO { get; set; }

    public IList<CustomerContactCardShortDto> ContactCards { get; set; }
    public bool ConsignmentSettings { get; set; }
    [EmailShortcut(EmailShortcutType.CompanyName)]
    public string CompanyNameSettings { get; set; }
    public string SaleOrderPdfTitle { get; set; }
    public string ProcessedSaleOrderPdfTitle { get; set; }
    public PaymentDto Payment { get; set; }
    public SaleOrderType SaleOrderType { get; set; }
    [JsonIgnore]
    public long? PaymentTermId { get; set; }
    public PaymentTermDto PaymentTerm { get; set; }

    [JsonIgnore]
    public long? SalesRepresentativeId { get; set; }
    public SalesRepresentativeDto SalesRepresentative { get; set; }

    public string Barcode { get; set; }

    /// <summary>
    /// These counts are stored independently of OpenUserTasks; nothing in this class keeps
    /// OpenUserTasksCount equal to OpenUserTasks.Count.
    /// </summary>
    public int OpenUserTasksCount { get; set; }
    public int CompletedUserTasksCount { get; set; }
    public int AttachedFilesCount { get; set; }
    public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();

    /// <summary>
    /// These permission flags are plain data filled by whoever builds the DTO; this class reads
    /// none of them.
    /// </summary>
    public bool CanDelete { get; set; }
    public bool IsNewSaleOrder { get; set; }
    public bool CanUpdateSOData { get; set; }
    public string HoldOnNotification { get; set; }
    public bool CanAddPayment { get; set; }
    public bool CanVoidOrder { get; set; }
    public bool CanRejectOrder { get; set; }
    public bool CanCloseOrder { get; set; }
    public bool CanCompleteOrder { get; set; }
    public bool CanChangeEstimateType { get; set; }
    public bool CanCreateTenderOrder { get; set; }
    public bool CanSaveAndCloseSaleOrder { get; set; }
    public bool CanChangeCustomer { get; set; }
    public bool CanChangeStore { get; set; }

    [JsonIgnore]
    public long? ShippingMethodId { get; set; }
    public NameDto ShippingMethod { get; set; }

    [EmailShortcut(EmailShortcutType.ShippingInstructions)]
    public string ShippingInstructions { get; set; }

    public OrderDateSettingsModel OrderDateSettings { get; set; }
    public bool RequireTruckType { get; set; }
    public bool RequireShippingDate { get; set; }

    public long? TenderOrderId { get; set; }
    /// <summary>
    /// Both are nullable, so an order can carry either an amount or a rate, or neither, without a
    /// zero being mistaken for a set value.
    /// </summary>
    public decimal? DiscountAmount { get; set; }
    public decimal? DiscountRate { get; set; }
    public bool DiscountTaxable { get; set;  }
    public bool RequireCustomerAcknowledgment { get; set; }
    public bool ShowItemAmountOnWebAndPdf { get; set; }
    public bool HideItemNameOnPdf { get; set; }
    public bool HideItemImageOnPdf { get; set; }
    public bool IsPaymentTermManualOverride { get; set; }
    public bool CheckOtherStores { get; set; }
    public bool ShowServiceItems { get; set; }
    public bool ChargeCC { get; set; }
    public bool DoNotDisplayOnShippingSchedule { get; set; }
    public bool DisallowShipPartially { get; set; }
    public bool BlindShipping { get; set; }
    public bool OpenComparePricingOnProcess { get; set; }
    public bool HoldOrder { get; set; }
    public bool UseCustomerAddressOnPo { get; set; }
    public bool ShowOrderTotalOnWebAndPdf { get; set; }
    public bool IsApprovedByCustomer { get; set; }
    public bool IsPickUpOrder { get; set; }
    public bool WaitingApprovalFromCustomer { get; set; }
    public IList<AddIntoExistingPurchaseOrderModel> CanAddIntoExistingPOFromSOModels { get; set; }
    public bool AutomaticEmailConfirmation { get; set; }
    public bool IsEstimate { get; set; }

    public string CreatedBy { get; set; }

    public string CreatedByEmail { get; set; }

    public string CreatedByPhone { get; set; }

    public string CheckPriceCostJson { get; set; }

    public bool NoNeedValidateCustomerPoNumber { get; set; }
    public bool CustomerPoRequired { get; set; }

    [JsonIgnore]
    public long? OrderChecklistId { get; set; }
    public OrderChecklistDto OrderChecklist { get; set; }

    [JsonIgnore]
    public long? ZoneId { get; set; }
    public NameDto Zone { get; set; }

    [JsonIgnore]
    public long? WarehouseId { get; set; }
    public WarehouseDto Warehouse { get; set; }

    [JsonIgnore]
    public long? AllocationWarehouseId { get; set; }
    public WarehouseDto AllocationWarehouse { get; set; }

    public SaleOrderRequestedSubStatus SaleOrderRequestedSubStatus { get; set; }
    public SaleOrderLTLStatus SaleOrderLTLStatus { get; set; }

    [JsonIgnore]
    public long? CurrencyId { get; set; }
    public CurrencyDto Currency { get; set; }

    [JsonIgnore]
    public long? AssignedUserId { get; set; }
    public UserDto AssignedUser { get; set; }

    public decimal? ExchangeRate { get; set; }

    public bool CanConvertToDraft { get; set; }
    public bool Urgent { get; set; }
    public bool CreatedBasedOnEstimate { get; set; }

    public bool HasLinkedClosedQuoteRequests { get; set; }

    public decimal Refund { get; set; }
    public IList<CheckDto> CheckRefunds { get; set; }

    /// <summary>
    /// Available to email shortcuts but kept out of JSON, so a deserialized instance has it null
    /// until server code fills it. The same holds for UserEmail and AmountDueString below.
    /// </summary>
    [EmailShortcut(EmailShortcutType.UserName)]
    [JsonIgnore]
    public string UserName { get; set; }

    [EmailShortcut(EmailShortcutType.UserEmail)]
    [JsonIgnore]
    public string UserEmail { get; set; }

    /// <summary>
    /// Text used by the AmountDue shortcut, set separately from the decimal AmountDue below, which
    /// is the one that is serialized. The two agree only if whoever sets one also sets the other.
    /// </summary>
    [EmailShortcut(EmailShortcutType.AmountDue)]
    [JsonIgnore]
    public string AmountDueString { get; set; }
    public decimal? AmountDue { get; set; }

    public bool LandedCostWasAdded { get; set; }
    /// <summary>
    /// CleanForPublic walks this list to clear item ids; Expenses further down reuses
    /// SaleOrderItemDto in a list of its own.
    /// </summary>
    public IList<SaleOrderItemDto> SaleOrderItems { get; set; }

    public IList<OrderAddressDto> OrderAddresses { get; set; }

    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }

    public IList<CustomFieldValueModel> CustomFields { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public List<LabelDto> Labels { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    public IList<PrintOrderItemConfigDto> PrintConfigItems { get; set; }
    public IList<CommonPaymentPartDto> PaymentParts { get; set; }
    public IList<PaymentPartDto> BaseOrderPaymentParts { get; set; }

    public IList<ShipOrderDto> RelatedShipOrders { get; set; }
    public IList<long> ShipOrderIds { get; set; }

    public bool HasLabel { get; set; }

    [JsonIgnore]
    public long? DriverId { get; set; }
    public DriverListDto Driver { get; set; }

    public long? CashRegisterId { get; set; }
    public long? CashRegisterActivityLogId { get; set; }
    public bool IsDeleted { get; set; }
    public bool AllShipOrdersPrinted { get; set; }
    public bool AllShipOrdersInTransit { get; set; }
    public bool PartiallyInTransit { get; set; }
    public bool CanAddNewItems { get; set; }
    public bool CanAddOnlyServicedItems { get; set; }

    public IList<SaleOrderItemDto> Expenses { get; set; }

    public SimpleWorkOrderDto SimpleWorkOrder { get; set; }
    public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }
    public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }
    public bool AppliedAsLandedCost { get; set; }
    public bool AdvanceBillingInvoice { get; set; }
    public bool HasInvoicedQty { get; set; }
    public bool HasAdvanceBillingInvoice { get; set; }
    public bool WasConvertedToDraft { get; set; }
    /// <summary>
    /// Starts as an empty list, so callers can add excluded line ids without a null check, unless
    /// JSON or code replaces it with null.
    /// </summary>
    public IList<long> ExcludedReturnLineIds { get; set; } = new List<long>();
    public decimal? ExcludedReturnTotal { get; set; }
    public decimal? ExcludedReturnTaxAmount { get; set; }

    public decimal DepositPaidAmount { get; set; }
    public decimal? DepositPercent { get; set; }
    public decimal? DepositAmount { get; set; }
    public decimal? PaymentOptionsCreditCardTotal { get; set; }
    public decimal? PaymentOptionsCheckCashTotal { get; set; }
    public decimal? AmountApplied { get; set; }

    public DateTime? LastDepositDate { get; set; }

    [JsonIgnore]
    public long? PaymentTermOrderSettingId { get; set; }
    public OrderPaymentTermSettingsDto OrderPaymentTermSettings { get; set; }
    public List<SalesRepresentativeDto> AltSalesReps { get; set; }
    public DateTime? PODate { get; set; }
    public bool IsAvailableInStock { get; set; }

    public Guid? UniqueId { get; set; }
    public SaleOrderPublicPageApprovalStatus PublicPageApprovalStatus { get; set; }
    public DateTime? PublicPageApprovalDate { get; set; }
    public DateTime? PublicPageApprovalRequestedDate { get; set; }
    public bool MainShipOrderIsClosed { get; set; }

    public RelatedOrderStateDto RelatedOrderState { get; set; }

    public decimal? DepositDueAmount { get; set; }

    public bool RecurringOrder { get; set; }
    public bool RecurringTemplate { get; set; }

    public PublicPagePreparedByModel PreparedBy { get; set; }

    public CompanyInfoSettingDto CompanyInfo { get; set; }

    #region Document Tag

    /// <summary>
    /// The tag and attention-needed regions hold flat scalar fields rather than nested DTOs,
    /// matching the two header interfaces in the class declaration.
    /// </summary>
    public long? TagId { get; set; }
    public string TagName { get; set; }
    public string TagColor { get; set; }
    public string TagHighlightColor { get; set; }

    #endregion

    #region AttentionNeeded

    public long? AttentionNeededReasonId { get; set; }
    public string AttentionNeededReasonName { get; set; }
    public string AttentionNeededReasonDescription { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }
    #endregion


    /// <summary>
    /// Returns Number as is, so an order without a number gives null, which string interpolation
    /// renders as empty text.
    /// </summary>
    public override string ToString()
    {
        return Number;
    }

    /// <summary>
    /// Mutates this instance in place. It nulls the order's own Id, the Id inside each nested DTO
    /// that would be serialized, and several lists, so later serialization shows none of those
    /// identifiers. Each nested object is null-checked before its Id is cleared, but SaleOrderItems
    /// must be non-null, and items whose Item is null are skipped. Since the nested objects are
    /// references, any other holder of the same TaxItem, Customer or Warehouse instance also sees
    /// the cleared Id.
    /// </summary>
    public void CleanForPublic()
    {
        Id = null;
        if (TaxItem != null)
            TaxItem.Id = null;
        if (PaymentTerm != null)
            PaymentTerm.Id = null;
        if (SalesRepresentative != null)
            SalesRepresentative.Id = null;
        // SalesRepresentativeId is already [JsonIgnore], so clearing it matters only to code that
        // reads this instance in memory after the call.
        SalesRepresentativeId = null;
        if (Customer != null)
            Customer.Id = null;
        if (Warehouse != null)
            Warehouse.Id = null;
        if (AllocationWarehouse != null)
            AllocationWarehouse.Id = null;
        if (Currency != null)
            Currency.Id = null;

        // These are set to null rather than emptied, so consumers after this call see null, not an
        // empty list.
        ShipOrderIds = null;
        LandedOrderLinkedToDocuments = null;

        OrderPaymentTermSettings = null;

        AltSalesReps = null;

        foreach (var item in SaleOrderItems)
        {
            if (item.Item != null)
                item.Item.Id = null;
        }
    }
}
