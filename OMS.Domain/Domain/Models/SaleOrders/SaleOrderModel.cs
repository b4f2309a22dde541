/*
 * Defines the sale order model, a mutable store of order data, flags and related records, plus one
 * extension that decides whether an order is exempt from the customer PO requirement. The
 * constructor seeds a few collections and a fresh InternalUniqueId. A handful of read-only
 * properties derive their values from other properties on every read, so they follow changes but
 * can't be assigned. Clone hands the copying off to the DeepClone extension. Many properties carry
 * EmailShortcut or ComparerFormat attributes that tie them to an email shortcut type or a
 * comparison template.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.User;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.ContactCards;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Item.Item.RelatedItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Messaging;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Models.Shared.SaleOrder.Save.SplitShipping;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Comparer;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Models.Enums;
using OMS.Shared.Common.Models.Order;
using OMS.Shared.Common.Extensions;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.SaleOrder.CreateRequirements;

namespace OMS.Domain.Models.SaleOrders
{
    /// <summary>
    /// Most members are plain auto-properties with no validation, so any value is accepted,
    /// including null for reference types. Only CustomerId, SalesRepresentativeId, TruckTypeName
    /// and ShippingDateTimeInfo are computed.
    /// </summary>
    public class SaleOrderModel : IdModel, IDiscountableOrder, IDiscountable, ICloneable, IOrderNoteSource, IBaseOrderModel<SaleOrderItemModel>, IIdModel, IOrderWithCurrency, IContainsCustomDictionary, IContainsCustomFields, IEmailOrderWithUser, IEmailWithCustomer, IParentOrderItemCustomData, IAltSalesRepRelation, IEmailWithPaymentOptions, INumberedOrder
    {
        /// <summary>
        /// Seeded by its initializer rather than by the constructor. A new order therefore has an
        /// empty list, not null, unless a caller later assigns null.
        /// </summary>
        public IList<long> ExcludedReturnLineIds { get; set; } = new List<long>();

        /// <summary>
        /// The only constructor. It gives OrderItems, PrintOrderItemConfigs,
        /// CanAddIntoExistingPOFromSOModels and LandedOrderLinkedToDocuments empty lists. The other
        /// collection properties, such as Notes, Expenses, PaymentParts and ContactCards, stay null
        /// until assigned.
        /// </summary>
        public SaleOrderModel()
        {
            OrderItems = new List<SaleOrderItemModel>();
            PrintOrderItemConfigs = new List<PrintOrderItemConfigModel>();
            CanAddIntoExistingPOFromSOModels = new List<AddIntoExistingPurchaseOrderModel>();
            LandedOrderLinkedToDocuments = new List<LandedCostOrderLinkedDocumentModel>();
            // Each construction draws a new GUID, so two separately built instances differ here
            // even when they share an Id. The public setter lets a caller or a JSON deserializer
            // replace it afterwards.
            InternalUniqueId = Guid.NewGuid();
        }

        public SaleOrderShortDto BasedOnOrder { get; set; }

        public DateTimeOffset? PickupFrom { get; set; }
        public DateTimeOffset? PickupTo { get; set; }
        /// <summary>
        /// Stored separately from the Warehouse object, unlike CustomerId, which is derived from
        /// Customer. Setting one of WarehouseId and Warehouse does not update the other.
        /// </summary>
        public long? WarehouseId { get; set; }
        public DeliveryMethod? DeliveryMethod { get; set; }
        public DeliveryType? DeliveryType { get; set; }
        /// <summary>
        /// Stored independently and not tied to the derived SalesRepresentativeId or to
        /// SalesRepresentative.
        /// </summary>
        public long? SalesmanId { get; set; }
        public SaleOrderLocationType? Location { get; set; }
        public DateTimeOffset? DueDate { get; set; }
        public long? TaxRateId { get; set; }
        public long? PriceCategoryId { get; set; }
        /// <summary>
        /// Unsigned, so no negative preset id can be stored.
        /// </summary>
        public uint? PresetId { get; set; }
        public string OrderPickUpType { get; set; }
        /// <summary>
        /// Held as a string beside the DeliveryType enum above; nothing in this class keeps the two
        /// in step.
        /// </summary>
        public string OrderDeliveryType { get; set; }
        /// <summary>
        /// The id under which the server tracks the e-mails of the order's picking.
        /// </summary>
        public string EmailTrackerUID { get; set; }
        /// <summary>
        /// The name of the order's status as the server last reported it.
        /// </summary>
        public string OrderStatusTypeName { get; set; }
        /// <summary>
        /// The customer entered with the order but not created yet (work in progress); null when
        /// the order has none.
        /// </summary>
        public WipCustomerModel WipCustomer { get; set; }

        /// <summary>
        /// Three of the four shortcuts name a CustomerShortDto property through nameof, so renaming
        /// FirstName, LastName or MiddleName is checked by the compiler. The first shortcut names
        /// no inner property. Setting Customer to null also makes CustomerId null.
        /// </summary>
        [EmailShortcut(EmailShortcutType.CustomerName)]
        [EmailShortcut(EmailShortcutType.CustomerFirstName, InnerPropertyName = nameof(CustomerShortDto.FirstName))]
        [EmailShortcut(EmailShortcutType.CustomerLastName, InnerPropertyName = nameof(CustomerShortDto.LastName))]
        [EmailShortcut(EmailShortcutType.CustomerMiddleName, InnerPropertyName = nameof(CustomerShortDto.MiddleName))]
        public CustomerShortDto Customer { get; set; }

        public string BuyerName { get; set; }

        public ShippingTypeDto ShippingType { get; set; }
        
        public NameDto Country { get; set; }

        /// <summary>
        /// The number is kept as text, even for the integer-form shortcut; no integer check happens
        /// here.
        /// </summary>
        [EmailShortcut(EmailShortcutType.OrderNumber)]
        [EmailShortcut(EmailShortcutType.OrderNumberAsInteger)]
        public string Number { get; set; }

        /// <summary>
        /// Assembly orders built for this sale order; the point of sale clears them with the order.
        /// </summary>
        public IList<OMS.Models.Shared.AssemblyOrder.AssemblyOrderDto> Assemblies { get; set; }

        [EmailShortcut(EmailShortcutType.OrderDate)]
        [EmailShortcut(EmailShortcutType.OrderDateAsString)]
        public DateTime? SalesOrderDate { get; set; }

        public DateTime? POSInvoiceDate { get; set; }

        public OrderDateModel ShipmentDate { get; set; }

        /// <summary>
        /// Recomputed on every read from ShipmentDate. When ShipmentDate is null, each date
        /// argument and the message are null and the time frame falls back to TimeFrameType.None,
        /// but the helper is still called rather than null being returned directly.
        /// </summary>
        [EmailShortcut(EmailShortcutType.OrderShippingDateTimeInfo)]
        [ComparerFormat(TemplateCode = "ShippingDateChangingComparison", FormattingType = ComparerFormattingType.HtmlDiff)]
        public string ShippingDateTimeInfo =>
            DateFromToHelper.GetDateAndTime(ShipmentDate?.Date,
                                            ShipmentDate?.DateFrom,
                                            ShipmentDate?.DateTo,
                                            ShipmentDate?.TimeFrameType ?? TimeFrameType.None,
                                            ShipmentDate?.Message);

        [EmailShortcut(EmailShortcutType.OrderTruckType)]
        public NameDto TruckType { get; set; }

        public bool Urgent { get; set; }

        public DateTime? CancelDate { get; set; }

        public DateTime? PickupDate { get; set; }

        public DateTime? DateOfShipping { get; set; }

        /// <summary>
        /// Reads TruckType.Name on each access, so it follows any change to TruckType and is null
        /// whenever TruckType is null.
        /// </summary>
        [ComparerFormat(TemplateCode = "TruckTypeChangedComparison", FormattingType = ComparerFormattingType.HtmlDiff)]
        public string TruckTypeName => TruckType?.Name;

        public FormattedAddressDto CustomerShippingAddress { get; set; }

        public CustomerAddressDto AddressModel { get; set; }

        public string ShippingAddress { get; set; }

        public string TermsAndConditions { get; set; }

        /// <summary>
        /// Non-nullable, like the other amounts next to it, so it reads 0 on a new instance. In
        /// nullable amounts such as DiscountAmount or AmountDue, null and 0 stay distinct.
        /// </summary>
        public decimal SubTotal { get; set; }

        public decimal TotalWeight { get; set; }

        public decimal TaxAmount { get; set; }

        public TaxItemDto TaxItem { get; set; }
        
        /// <summary>
        /// TaxRate, TaxItem, TaxRateId and TaxAmount are stored separately; no property here
        /// derives the amount from the rate.
        /// </summary>
        public decimal TaxRate { get; set; }

        public int AttachedFilesCount { get; set; }

        /// <summary>
        /// Nullable. A null Status never equals SaleOrderStatus.NotConfirmed, so it does not by
        /// itself exempt the order in IsExemptFromCustomerPoRequirement.
        /// </summary>
        public SaleOrderStatus? Status { get; set; }

        public bool PrintedRoute { get; set; }

        public bool HasRoute { get; set; }

        public SaleOrderSubStatus SubStatus { get; set; }

        public SaleOrderQuotingStatus QuotingStatus { get; set; }

        public SaleOrderBucket? Bucket { get; set; }

        public OrderHoldOnReason HoldOnReason { get; set; }

        public HoldOnStatus HoldOnStatus { get; set; }

        public SaleOrderInventoryStatus InventoryStatus { get; set; }
        
        public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

        /// <summary>
        /// As a .NET composite format, the argument prefixes a dollar sign and shows two decimals
        /// with group separators, so 1234.5 renders as $1,234.50 in an en-US culture.
        /// </summary>
        [EmailShortcut(EmailShortcutType.OrderTotalWithCurrency, "${0:N2}")]
        public decimal Total { get; set; }

        public decimal? PreAuthorized { get; set; }

        public DateTime? ExpectedDeparture { get; set; }
        
        [EmailShortcut(EmailShortcutType.OrderCustomerPONumber)]
        public string CustomerPO { get; set; }

        /// <summary>
        /// An array rather than a list, and not seeded by the constructor, so it is null on a new
        /// order.
        /// </summary>
        public CustomerContactCardShortModel[] ContactCards { get; set; }

        public bool ConsignmentSettings { get; set; }

        public bool IsApprovedByCustomer { get; set; }

        public bool WaitingApprovalFromCustomer { get; set; }

        public bool CanCreateInvoice { get; set; }

        public bool CanChangeEstimateType { get; set; }

        public bool CanChangeStore { get; set; }

        /// <summary>
        /// Derived from Customer on each read and has no setter. To change it, assign Customer; a
        /// null Customer gives null.
        /// </summary>
        public long? CustomerId => Customer?.Id;

        /// <summary>
        /// Follows the same pattern with SalesRepresentative, giving null when no representative is
        /// set.
        /// </summary>
        public long? SalesRepresentativeId => SalesRepresentative?.Id;
        
        [EmailShortcut(EmailShortcutType.OrderCompanyNameSettings)]
        public string CompanyNameSettings { get; set; }

        public string SaleOrderPdfTitle { get; set; }

        public string ProcessedSaleOrderPdfTitle { get; set; }

        public string Barcode { get; set; }

        public PaymentTermDto PaymentTerm { get; set; }

        public SalesRepresentativeDto SalesRepresentative { get; set; }

        public SaleOrderType SaleOrderType { get; set; }

        public ShowGroupsItem? ShowGroupsItemMode { get; set; }

        public ReceivePaymentModel ReceivePayment { get; set; }
        
        /// <summary>
        /// Seeded with an empty list by the constructor. The setter still accepts null, which would
        /// undo that.
        /// </summary>
        public IList<SaleOrderItemModel> OrderItems { get; set; }
        
        public int OpenUserTasksCount { get; set; }

        public IList<UserTaskListItemModel> OpenUserTasks { get; set; }

        public int CompletedUserTasksCount { get; set; }

        public bool CanDelete { get; set; }

        public bool CanVoidOrder { get; set; }

        public bool CanRejectOrder { get; set; }

        public bool CanCloseOrder { get; set; }

        public bool CanCompleteOrder { get; set; }

        public bool CanConvertToDraft { get; set; }

        public bool IsNewSaleOrder { get; set; }

        /// <summary>
        /// Whether the order's documents print with the watermark.
        /// </summary>
        public bool IsWaterMarkEnabled { get; set; }

        /// <summary>
        /// Preparation state of a quote: whether it is packed and reviewed, and whether it is
        /// still a draft.
        /// </summary>
        public bool IsPacked { get; set; }

        public bool IsReviewed { get; set; }

        public QuoteDraftStatus DraftStatus { get; set; }

        public bool CanUpdateSOData { get; set; }

        public bool CanCreateAutoFlowWorkOrder { get; set; }

        public bool CanCreateTenderOrder { get; set; }

        public bool CanSaveAndCloseSaleOrder { get; set; }

        public string HoldOnNotification { get; set; }

        public bool CanAddPayment { get; set; }

        public bool OnAccountMode { get; set; }

        public NameDto ShippingMethod { get; set; }

        [EmailShortcut(EmailShortcutType.OrderShippingInstructions)]
        public string ShippingInstructions { get; set; }

        public CustomerContactCardShortModel PhoneContactCard { get; set; }

        public bool CanChangeCustomer { get; set; }

        public OrderDateSettingsModel OrderDateSettings { get; set; }

        public NameDto ShippingZone { get; set; }

        public long? ECommerceChannelId { get; set; }
        
        public bool AssignEcommerceChannelToCustomer { get; set; }

        public bool IsFromEcp { get; set; }
        
        public long? TenderOrderId { get; set; }

        /// <summary>
        /// DiscountAmount and DiscountRate are both nullable and independent; nothing here computes
        /// one from the other.
        /// </summary>
        public decimal? DiscountAmount { get; set; }

        public decimal? DiscountRate { get; set; }

        public bool DiscountTaxable { get; set; }

        public bool RequireCustomerAcknowledgment { get; set; }

        public bool ShowItemAmountOnWebAndPdf { get; set; }

        public bool HideItemNameOnPdf { get; set; }

        public bool HideItemImageOnPdf { get; set; }
        
        public bool IsPaymentTermManualOverride { get; set; }
        
        public bool CheckOtherStores { get; set; }

        public bool HoldOrder { get; set; } 

        public bool IsPickUpOrder { get; set; }

        public bool UseCustomerAddressOnPo { get; set;}

        public bool ShowOrderTotalOnWebAndPdf { get; set; }

        public bool IsEstimate { get; set; }

        public bool NoNeedValidateCustomerPoNumber { get; set; }

        public bool CustomerPoRequired { get; set; }

        public bool WasNew { get; set; }

        public bool RequireTruckType { get; set; }

        public bool RequireShippingDate { get; set; }

        public OrderChecklistDto OrderChecklist { get; set; }

        public IList<AddIntoExistingPurchaseOrderModel> CanAddIntoExistingPOFromSOModels { get; set; }

        public bool AutomaticEmailConfirmation { get; set; }

        [EmailShortcut(EmailShortcutType.OrderModifications)]
        public string OrderModifications { get; set; }

        /// <summary>
        /// Not seeded by the constructor, so it is null on a new order until a caller assigns a
        /// collection.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes { get; set; }

        public string CreatedBy { get; set; }

        /// <summary>
        /// ExchangeRate below is nullable and stored beside Currency; no amount in this class is
        /// converted with it.
        /// </summary>
        public CurrencyDto Currency { get; set; }

        public decimal? ExchangeRate { get; set; }

        /// <summary>
        /// Holds CommonPaymentPartDto entries, while BaseOrderPaymentParts holds PaymentPartDto
        /// entries; the two lists are not linked here.
        /// </summary>
        public IList<CommonPaymentPartDto> PaymentParts { get; set; }

        public decimal Refund { get; set; }

        /// <summary>
        /// Newtonsoft.Json skips this property when writing and reading, so after a JSON round trip
        /// it comes back false.
        /// </summary>
        [JsonIgnore]
        public bool IgnoreCheckPriceCost { get; set; }

        public string CheckPriceCostJson { get; set; }

        public bool CreatedBasedOnEstimate { get; set; }

        public WarehouseDto Warehouse { get; set; }
        
        public WarehouseDto AllocationWarehouse { get; set; }
        
        public string WarehouseEmail { get; set; }

        /// <summary>
        /// The inner property is named by a string literal rather than nameof, so the compiler will
        /// not catch a rename of that property.
        /// </summary>
        [EmailShortcut(EmailShortcutType.OrderShippingAddress, InnerPropertyName = "FormattedAddress")]
        public OrderAddressDto OrderShippingAddress { get; set; }

        public CustomerContactCardDto ShipContactCard { get; set; }

        public OrderAddressDto OrderBillingAddress { get; set; }

        public List<BrandDto> Brands { get; set; }

        public List<NameDescriptionDto> Categories { get; set; }

        public List<LabelDto> Labels { get; set; }

        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
        
        public IList<CustomFieldValueModel> CustomFields { get; set; }
        
        public SaleOrderRequestedSubStatus SaleOrderRequestedSubStatus { get; set; }

        public bool RequestDelivery { get; set; }
        
        public bool ShowServiceItems { get; set; }

        public bool ChargeCC { get; set; }

        public bool DoNotDisplayOnShippingSchedule { get; set; }

        public bool DisallowShipPartially { get; set; }

        public bool BlindShipping { get; set; }

        public bool OpenComparePricingOnProcess { get; set; }

        public CarrierDto Carrier { get; set; }

        public UserModel User { get; set; }

        public bool HasLinkedClosedQuoteRequests { get; set; }

        [EmailShortcut(EmailShortcutType.OrderUserFullName)]
        public string UserName { get; set; }

        [EmailShortcut(EmailShortcutType.OrderUserEmail)]
        public string UserEmail { get; set; }

        /// <summary>
        /// Also skipped by Newtonsoft.Json, so it does not survive a JSON round trip. Nothing in
        /// this class fills it from the nullable AmountDue.
        /// </summary>
        [EmailShortcut(EmailShortcutType.OrderAmountDue)]
        [JsonIgnore]
        public string AmountDueString { get; set; }

        public IList<PaymentPartDto> BaseOrderPaymentParts { get; set; }
        
        public IList<PrintOrderItemConfigModel> PrintOrderItemConfigs { get; set; }
        
        public IList<ShipOrderDto> RelatedShipOrders { get; set; }
        
        public IList<long> ShipOrderIds { get; set; }
        
        public DriverListDto Driver { get; set; }

        /// <summary>
        /// Nullable, so it has an unset state besides true and false.
        /// </summary>
        public bool? OverrideOnHold { get; set; }
        
        public long? CashRegisterId { get; set; }
        
        public long? CashRegisterActivityLogId { get; set; }
        
        public bool HasLabel { get; set; }
        
        public long? DiscountCampaignId { get; set; }

        /// <summary>
        /// Distinct from the nullable UniqueId further down; nothing here copies one to the other.
        /// </summary>
        public Guid InternalUniqueId { get; set; }

        public bool IsDeleted { get; set; }

        public long? TagId { get; set; }
        
        public string TagName { get; set; }
        
        public string TagColor { get; set; }
        
        public string TagHighlightColor { get; set; }
        
        public long? AttentionNeededReasonId { get; set; }
        
        public string AttentionNeededReasonName { get; set; }
        
        public string AttentionNeededReasonDescription { get; set; }
        
        public DateTime? AttentionNeededCreatedDate { get; set; }
        
        public string AttentionNeededUserName { get; set; }

        public bool AllShipOrdersPrinted { get; set; }

        public bool AllShipOrdersInTransit { get; set; }

        public bool PartiallyInTransit { get; set; }

        /// <summary>
        /// Holds order item models but is kept apart from OrderItems. It is not seeded, so it is
        /// null on a new order.
        /// </summary>
        public IList<SaleOrderItemModel> Expenses { get; set; }

        public decimal? AmountDue { get; set; }

        public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }

        public bool LandedCostWasAdded { get; set; }

        public bool AppliedAsLandedCost { get; set; }

        public bool CanAddNewItems { get; set; }

        public bool CanAddOnlyServicedItems { get; set; }

        public SimpleWorkOrderDto SimpleWorkOrder { get; set; }

        public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }

        public bool AdvanceBillingInvoice { get; set; }
        
        public bool HasInvoicedQty { get; set; }

        public bool HasAdvanceBillingInvoice { get; set; }

        public bool WasConvertedToDraft { get; set; }

        public decimal? ExcludedReturnTotal { get; set; }

        public decimal? ExcludedReturnTaxAmount { get; set; }
        
        public OrderPaymentTermSettingsDto OrderPaymentTermSettings { get; set; }
        
        /// <summary>
        /// DepositPercent and DepositAmount are both nullable and independent here; nothing
        /// computes either from the other or from Total.
        /// </summary>
        public decimal? DepositPercent { get; set; }
        
        public decimal? DepositAmount { get; set; }
        
        /// <summary>
        /// Non-nullable, so an order with no deposit paid reads 0.
        /// </summary>
        public decimal DepositPaidAmount { get; set; }
        
        public DateTime? LastDepositDate { get; set; }
        
        public bool ReapplyLandedCost  { get; set; }

        public IList<long> ReapplyLandedCostExpenseIds { get; set; }

        public List<SalesRepresentativeDto> AltSalesReps { get; set; }

        public DateTime? PODate { get; set; }

        public bool SplitShipping { get; set; }

        public SaleOrderSplitShippingModel SaleOrderSplitShippingInfo { get; set; }

        public bool IsAvailableInStock { get; set; }

        public Guid? UniqueId { get; set; }
        
        public SaleOrderPublicPageApprovalStatus PublicPageApprovalStatus { get; set; }
        
        public DateTime? PublicPageApprovalDate { get; set; }
        
        public DateTime? PublicPageApprovalRequestedDate { get; set; }

        public bool MainShipOrderIsClosed { get; set; }

        public RelatedOrderStateDto RelatedOrderState { get; set;}

        public bool RecurringOrder { get; set; }
        
        public bool RecurringTemplate { get; set; }
        
        public long? SplittedFromId { get; set; }

        // Read by the sale order editor.
        public long? ReplacementPoId { get; set; }
        public string ShortReferenceNo { get; set; }
        public string AdditionalOrderNo { get; set; }
        public string InvoiceNumber { get; set; }
        public bool IsDefaultPayments { get; set; }
        /// <summary>
        /// Nullable, so it can be unset as well as true or false.
        /// </summary>
        public bool? IsByInvoice { get; set; }
        /// <summary>
        /// Freight is split into an amount before tax and its tax, both nullable; nothing here adds
        /// them together.
        /// </summary>
        public decimal? FreightWithoutTax { get; set; }
        public decimal? FreightTax { get; set; }
        public string CustomerAdditionalEmail { get; set; }
        public string City { get; set; }

        /// <summary>
        /// Returns whatever the DeepClone extension yields for this order, typed as object as
        /// ICloneable requires, so a caller must cast the result back to SaleOrderModel.
        /// </summary>
        public object Clone()
        {
            return this.DeepClone();
        }
    }

    /// <summary>
    /// Holds rules that read several SaleOrderModel properties at once, written as extension
    /// methods outside the model.
    /// </summary>
    public static class SaleOrderModelExtensions
    {
        /// <summary>
        /// True when any one of four conditions holds: a point-of-sale order, an estimate, a
        /// recurring template, or a Status of NotConfirmed.
        /// </summary>
        public static bool IsExemptFromCustomerPoRequirement(this SaleOrderModel model)
        {
            // Evaluated left to right with short-circuiting. A point-of-sale order returns true at
            // once, even with a null Status. An order that matches none of the four conditions and
            // has a null Status returns false.
            return model.SaleOrderType == SaleOrderType.PointOfSale || model.IsEstimate ||  model.RecurringTemplate || model.Status == SaleOrderStatus.NotConfirmed;
        }
    }
}
