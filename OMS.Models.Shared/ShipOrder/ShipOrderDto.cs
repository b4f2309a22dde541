/*
 * Data-transfer models for a ship order: the order header, its lines, and small companion models
 * for email options, invoice links, fulfillment details and line inventory locations. ShipOrderDto
 * mostly pairs a foreign-key id with a nested object, and several of those ids are marked
 * JsonIgnore so Newtonsoft.Json neither writes nor reads them. Properties tagged with
 * EmailShortcut attributes are linked to email template shortcut types, and a few read-only
 * properties derive their value from nested data. Lines are ShipOrderItemDto objects that can nest
 * through ChildItems, ParentId and GroupId.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.ServiceType;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Objects.ShipOrder;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.ShipOrder
{
    /// <summary>
    /// Header model for one ship order, implementing many shared interfaces so common code for
    /// notes, warehouses, brands, categories, addresses, custom dictionaries and fields, emails,
    /// status, attention flags, tags and user tasks can handle it. Most collections start null;
    /// only OpenUserTasks and SuggestedPickers get an empty list at construction.
    /// </summary>
    public class ShipOrderDto : BaseDto, ITargetNotes, IContainsWarehouse, IBrandRelation, ICategoryRelation, IHaveAddress, IContainsCustomDictionary,
        IIdModel, IContainsCustomFields, IEmailWithCustomer, IShipOrderStatus, IParentOrderItemCustomData, IAttentionNeededHeaderDto, IDocumentTagHeaderDto, IOpenUserTasksDto
    {
        /// <summary>
        /// Starts as an empty list, so it is null only if a caller assigns null; OpenUserTasksCount
        /// is a separate value and is not computed from this list.
        /// </summary>
        public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();
        /// <summary>
        /// Only SuggestedPickers is set here; SuggestedCheckers, the item lists, Notes, addresses
        /// and the other collections stay null until filled, so readers must check for null.
        /// </summary>
        public ShipOrderDto()
        {
            SuggestedPickers = new List<UserListItemDto>();
        }
        public long? CustomerId { get; set; }
        /// <summary>
        /// Four shortcuts share this property: the first maps the customer object itself, and the
        /// other three name a member of CustomerShortDto through InnerPropertyName. Because nameof
        /// is used, renaming LastName, MiddleName or FirstName breaks the build instead of silently
        /// breaking the shortcut.
        /// </summary>
        [EmailShortcut(EmailShortcutType.CustomerName)]
        [EmailShortcut(EmailShortcutType.CustomerLastName, InnerPropertyName = nameof(CustomerShortDto.LastName))]
        [EmailShortcut(EmailShortcutType.CustomerMiddleName, InnerPropertyName = nameof(CustomerShortDto.MiddleName))]
        [EmailShortcut(EmailShortcutType.CustomerFirstName, InnerPropertyName = nameof(CustomerShortDto.FirstName))]
        public CustomerShortDto Customer { get; set; }
     
       
        public long? CarrierId { get; set; }
        public CarrierDto Carrier { get; set; }
        /// <summary>
        /// Hidden from JSON, so a client gets only the Warehouse object and a posted WarehouseId is
        /// not read from the body; the same holds for the other ignored id fields below.
        /// </summary>
        [JsonIgnore]
        public long? WarehouseId { get; set; }
        public NameDto Warehouse { get; set; }
        [JsonIgnore]
        public long? SalesRepresentativeId { get; set; }
        public SalesRepresentativeDto SalesRepresentative { get; set; }
        public string CustomerName { get; set; }
        public string PaymentTerms { get; set; }
        public string BuyerName { get; set; }

        public string Email { get; set; }

        public string ShippingAddress { get; set; }

        public string BillingAddress { get; set; }

        [EmailShortcut(EmailShortcutType.ShipOrderNumber)]
        public string ShipOrderNumber { get; set; }

        /// <summary>
        /// Read-only alias of ShipOrderNumber with no setter, so it is written to JSON but cannot
        /// be set from it.
        /// </summary>
        public string Number => ShipOrderNumber;

        [EmailShortcut(EmailShortcutType.SONumber)]
        public string SaleOrderNumber { get; set; }

        [EmailShortcut(EmailShortcutType.CustomerPONumber)]
        public string CustomerPONumber { get; set; }

        [EmailShortcut(EmailShortcutType.SODate)]
        public DateTime? SaleOrderDate { get; set; }

        [EmailShortcut(EmailShortcutType.ShipmentDate)]
        public DateTime? ShipmentDate { get; set; }
        public DateTime? CancelDate { get; set; }
        public DateTime? PickupDate { get; set; }
        public string ShipTo { get; set; }
        public string AmountToCollect { get; set; }
        /// <summary>
        /// Both this property and DateOfShipping map to the FullDate shortcut, and only their
        /// Priority values, 0 here and 1 there, set them apart.
        /// </summary>
        [EmailShortcut(EmailShortcutType.FullDate, Priority = 0)]
        public DateTime? ActualShipDate { get; set; }
        /// <summary>
        /// Status, Bucket, picked status and pallet assign status are separate enums that are
        /// stored independently, so updating one does not change the others.
        /// </summary>
        public ShipOrderStatus Status { get; set; }
        public ShipOrderBucket Bucket { get; set; }

        public bool PrintedRoute { get; set; }
        public PickedStatus ShipOrderPickedStatus { get; set; }

        public ShipOrderPalletAssignStatus PalletAssignStatus { get; set; }

        public long? ShippingMethodId { get; set; }
        public NameDto ShippingMethod { get; set; }
        [EmailShortcut(EmailShortcutType.ShippingInstructions)]
        public string ShippingInstructions { get; set; }
        public long? TruckTypeId { get; set; }
        public NameDto TruckType { get; set; }
        /// <summary>
        /// The id is hidden from JSON, while CustomerShippingAddress carries the address itself.
        /// </summary>
        [JsonIgnore]
        public long? ShipToId { get; set; }
        public CustomerAddressDto CustomerShippingAddress { get; set; }
        public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }        
        public long? ShippingTypeId { get; set; }
        public ShippingTypeDto ShippingType { get; set; }
        public long? SaleOrderId { get; set; }
        /// <summary>
        /// A non-nullable decimal, so it reads 0 when no value is set, unlike the nullable weight
        /// and CBM totals below.
        /// </summary>
        public decimal SaleOrderTotal { get; set; }

        [EmailShortcut(EmailShortcutType.CompanyName)]
        public string CompanyNameSettings { get; set; }

        public decimal? TotalWeight { get; set; }
        public decimal? TotalOrderCBM { get; set; }
        /// <summary>
        /// A plain flag stored next to TotalWeight; nothing in this class recomputes or checks the
        /// weight against it.
        /// </summary>
        public bool WeightOverriden { get; set; }
        public decimal? CasesTotal { get; set; }

        public int OpenUserTasksCount { get; set; }
        public int CompletedUserTasksCount { get; set; }
        public OrderHoldOnReason HoldOnReason { get; set; }
        public HoldOnStatus HoldOnStatus { get; set; }
        public int CountShipOrdersInSaleOrder { get; set; }
        public string Barcode { get; set; }
        public string TermsAndConditions { get; set; }

        [EmailShortcut(EmailShortcutType.UserName)]
        public string CreatedBy { get; set; }

        public CustomerLabelPrintSettingsDto LabelPrintSettings { get; set; }

        public bool BlindShipping { get; set; }

        /// <summary>
        /// Plain ids with no nested data; LinkedInvoices further down holds short invoice records
        /// as a separate list.
        /// </summary>
        public IList<long> InvoiceIds { get; set; }

        public bool HasLabels { get; set; }

        public long? ServiceTypeId { get; set; }
        public ECommerceServiceTypeDto ServiceType { get; set; }

        public long? TransferOrderId { get; set; }

        public string TransferOrderNumber { get; set; }

        public DateTime? TransferOrderRequestDate { get; set; }

        public bool IsVendorPickUpOrder { get; set; }

        public long? ShippingZoneId { get; set; }
        public NameDto ShippingZone { get; set; }

        public long? LabelFileId { get; set; }

        public bool CanPick { get; set; }

        [EmailShortcut(EmailShortcutType.TrackingNumber)]
        public string TrackingNumber { get; set; }
        public long? ScacCodeId { get; set; }

        public DynamicDictionaryItemDto ScacCode { get; set; }

        /// <summary>
        /// Null when ScacCode is null; otherwise it returns the dictionary item's Value.
        /// </summary>
        [EmailShortcut(EmailShortcutType.SCACCodeName)]
        public string ScacCodeName => ScacCode?.Value;

        /// <summary>
        /// Null when ScacCode is null; otherwise it returns the item's Description.
        /// </summary>
        [EmailShortcut(EmailShortcutType.SCACCodeDescription)]
        public string ScacCodeDescription => ScacCode?.Description;

        public decimal? LtlNumOfPallets { get; set; }
        public bool CanEditNumOfPallets { get; set; }
        public string PickupNumber { get; set; }

        public bool PrintDifferentBol { get; set; }

        public bool Printed { get; set; }

        public DateTime? DatePrinted { get; set; }

        [JsonIgnore]
        public long? DriverId { get; set; }
        public DriverListDto Driver { get; set; }

        [JsonIgnore]
        public long? LtlPaymentTermId { get; set; }

        /// <summary>
        /// Scans OrderAddresses in order and returns the FormattedAddress of the first entry whose
        /// AddressType is ShippingAddress. If the list is null or has no such entry the result is
        /// null; with a billing entry followed by two shipping entries, the first shipping entry
        /// wins. It is hidden from JSON but still available as the ShipToAddress email shortcut.
        /// </summary>
        [EmailShortcut(EmailShortcutType.ShipToAddress)]
		[JsonIgnore]
        public string ShipToAddress => OrderAddresses?.FirstOrDefault(x => x.AddressType == AddressType.ShippingAddress)?.FormattedAddress;

        public DynamicDictionaryItemDto LtlPaymentTerm { get; set; }
        public string SsccCode { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }
        /// <summary>
        /// Regular lines and Expenses share the ShipOrderItemDto type; each line also has its own
        /// IsExpenseItem flag.
        /// </summary>
        public List<ShipOrderItemDto> ShipOrderItems { get; set; }

        public List<ShipOrderItemDto> Expenses { get; set; }

        public IList<ItemInventoryInfoDto> ItemsInventoryInfo { get; set; }

        public List<BrandDto> Brands { get; set; }

        public List<NameDescriptionDto> Categories { get; set; }

        public IList<ShipOrderPackingItemDto> PackingItems { get;set; }
        public IList<OrderAddressDto> OrderAddresses { get; set; }

        /// <summary>
        /// CustomDictionaries and CustomFields are the members that serve IContainsCustomDictionary
        /// and IContainsCustomFields.
        /// </summary>
        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }

        public IList<CustomFieldValueModel> CustomFields { get; set; }

        public IList<PalletListDto> Pallets { get; set; }
        /// <summary>
        /// Shares the FullDate shortcut with ActualShipDate, with Priority 1 instead of 0.
        /// </summary>
        [EmailShortcut(EmailShortcutType.FullDate, Priority = 1)]
        public DateTime? DateOfShipping { get; set; }

        public string ShippedByName { get; set; }

        public bool CanCreateLabel { get; set; }

        public bool HoldOrder { get; set; }
        public bool HasLinkedClosedQuoteRequests { get; set; }

        /// <summary>
        /// True when the order ships lines of more than one customer PO (sold-to).
        /// </summary>
        public bool HasMoreThanOnePo { get; set; }

        /// <summary>
        /// The vendor a vendor pick-up order is picked up from, and the lines picked up there.
        /// </summary>
        public NameDto Vendor { get; set; }

        /// <summary>
        /// VendorPickUpItems, VendorCarrierId, trailer and seal numbers are stored independently of
        /// IsVendorPickUpOrder; nothing here links them to that flag.
        /// </summary>
        public IList<ShipOrderVendorPickUpItemDto> VendorPickUpItems { get; set; }

        public long? VendorCarrierId { get; set; }

        public string TrailerNumber { get; set; }

        public string SealNumber { get; set; }

        public string LtlSpecialInstructions { get; set; }
        public ShipOrderType ShipOrderType { get; set; }

        /// <summary>
        /// Only the OrderChecklist object travels in JSON; the id is ignored.
        /// </summary>
        [JsonIgnore]
        public long? OrderChecklistId { get; set; }
        public OrderChecklistDto OrderChecklist { get; set; }

        /// <summary>
        /// Hidden from JSON, so it is only available through the AmountDue email shortcut; note
        /// that it is a string rather than a number.
        /// </summary>
        [EmailShortcut(EmailShortcutType.AmountDue)]
        [JsonIgnore]
        public string AmountDueString { get; set; }
        public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }

        public bool IsAdvanceBilling { get; set; }

        public bool CanBackToReadyToShip { get; set; }
        /// <summary>
        /// Hidden from JSON and left null by the constructor.
        /// </summary>
        [JsonIgnore]
        public IList<long> ChildIds { get; set; }
        public IList<InvoiceOrderShortInfoDto> LinkedInvoices { get; set; }

        [JsonIgnore]
        public long? PhoneContactCardId { get; set; }
        public CustomerContactCardShortDto PhoneContactCard { get; set; }
        /// <summary>
        /// The id and OriginalShipOrderStatus describe another ship order; the status is nullable
        /// and stays null when no value is set.
        /// </summary>
        public long? OriginalShipOrderId { get; set; }

        public ShipOrderStatus? OriginalShipOrderStatus { get; set; }
        public long? ShippingRouteId { get; set; }
        public string RouteNumber { get; set; }
        /// <summary>
        /// Initialized by the constructor; SuggestedCheckers next to it is not.
        /// </summary>
        public IList<UserListItemDto> SuggestedPickers { get; set; }
        public IList<UserListItemDto> SuggestedCheckers { get; set; }

        public bool AddOn { get; set; }

        public bool IsSplitted { get; set; }
        public bool AdditionalShip { get; set; }
        /// <summary>
        /// Tag data is stored as flat id, name and colour fields rather than a nested object.
        /// </summary>
        public long? TagId { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }
        public string TagHighlightColor { get; set; }

        /// <summary>
        /// Attention-needed data is also stored as flat fields, while ShipOrderItemDto keeps a
        /// nested AttentionNeededReason object instead.
        /// </summary>
        public long? AttentionNeededReasonId { get; set; }
        public string AttentionNeededReasonName { get; set; }
        public string AttentionNeededReasonDescription { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }



        public long? CreatedFromShippingRouteId { get; set; }
        public string CreatedFromShippingRouteNumber { get; set; }
    }

    /// <summary>
    /// One line of a ship order, derived from NameDto, so Name and ToString come from there. Lines
    /// form a tree: ChildItems holds nested lines, and ParentId, GroupId, IsHeader and
    /// OrderedInGroup describe grouping. The same type is used for expense lines, which
    /// IsExpenseItem, IncludeInTotal and IncludeInPDF mark.
    /// </summary>
    public class ShipOrderItemDto : NameDto, ITargetNotes, ITargetOrderDescription, IBrandRelation, ICategoryRelation, ICasedUnitOfMeasureOrderItem, IHaveOrderTags,
       IOrderItemCustomData, IDynamicDictionaryBaseRelation, IDynamicDictionaryAreaSingleRelation, IAttentionTarget
    {
        public Guid? SectionId { get; set; }
        public long ShipOrderId { get; set; }
        public string SKUNumber { get; set; }
        /// <summary>
        /// ItemId is nullable, so a line can exist without an item, and the Item model is filled
        /// separately.
        /// </summary>
        public long? ItemId { get; set; }
        public Models.Shared.Item.SellingItem.SellingItemModel Item { get; set; }

        public long? TransferOrderItemId { get; set; }

        public long? SaleOrderItemId { get; set; }

        /// <summary>
        /// The objects the line is linked to (the pallet build lines it is packed on).
        /// </summary>
        public IList<NameDto> ConnectedObjects { get; set; }

        public ItemType ItemType { get; set; }
        /// <summary>
        /// ShippedQty, Qty, Available and InvoiceQty are non-nullable and read 0 when unset, while
        /// PickedQty and ScannedQty are nullable, so null and zero are different values for them.
        /// </summary>
        public decimal ShippedQty { get; set; }
        public decimal? PickedQty { get; set; }
        public decimal Qty { get; set; }
        public decimal? ScannedQty { get; set; }
        public decimal Available { get; set; }
        public bool Consignment { get; set; }
        public bool IsHeader { get; set; }
        public ShipOrderItemStatus Status { get; set; }
        public PickedStatus PickedStatus { get; set; }
        public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }
        public long? GroupId { get; set; }
        public string DisplayName { get; set; }
        public long? ParentId { get; set; }
        public decimal? OrderedInGroup { get; set; }
        /// <summary>
        /// Only the UnitOfMeasure object is serialized; IsCasedUom below reads from that object,
        /// not from this id.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public int OpenUserTasksCount { get; set; }
        /// <summary>
        /// These Related fields copy the status and allocation of the linked sale order line or
        /// transfer order line into the ship line.
        /// </summary>
        public SaleOrderItemStatus RelatedSOItemStatus { get; set; }
        public TransferOrderItemStatus RelatedTransferOrderItemStatus { get; set; }
        public AllocationType RelatedSoItemAllocationType { get; set; }
        public NotReserveAllocationSubType RelatedSoItemNotReserveAllocationSubType { get; set; }
        public bool CanGoToNegative { get; set; }

        /// <summary>
        /// Case and pallet figures are all nullable and stored as given; this class does not derive
        /// one from another.
        /// </summary>
        public decimal? CasePack { get; set; }

        public decimal? QtyCasePack { get; set; }

        public decimal? CasePerPallet { get; set; }

        public decimal? NumberOfPallets { get; set; }

        public long? CartonCBMRuleId { get; set; }
        public Models.Shared.CartonCBMRules.CartonCBMRuleDto CartonCBMRule { get; set; }

        public decimal? TotalUnits { get; set; }

        public long? ImageId { get; set; }

        public bool NotNeedTrackQty { get; set; }
        public string SaleOrderItemListing { get; set; }

        public bool IsProcessed { get; set; }

        public bool IsEmptyItem { get; set; }

        public IList<OrderTagDto> Tags { get; set; }

        public IList<UnitOfMeasureDto> CaseUnitOfMeasures { get; set; }
        public IList<OrderItemInventoryLocationDto> InventoryLocations { get; set; }
        public IList<Models.Shared.LandedCost.LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }

        public IList<OrderDescriptionDto> Descriptions { get; set; }

        public List<BrandDto> Brands { get; set; }

        public List<NameDescriptionDto> Categories { get; set; }

        /// <summary>
        /// Nested lines use the same type, so the tree can go to any depth; the property is null
        /// when not filled.
        /// </summary>
        public IList<ShipOrderItemDto> ChildItems { get; set; }
        public IList<NameQtyDto> Pallets { get; set; }
        public NameDescriptionDto DynamicDictionaryArea { get; set; }
        public bool IsExpenseItem { get; set; }
        public bool IncludeInTotal { get; set; }
        public bool IncludeInPDF { get; set; }
        public decimal? TotalWeight { get; set; }
        /// <summary>
        /// The three lot strings are hidden from JSON, while the Lots list is what clients receive.
        /// </summary>
        [JsonIgnore]
        public string LotIdsString { get; set; }
        [JsonIgnore]
        public string LotNamesString { get; set; }
        [JsonIgnore]
        public string LotQtyString { get; set; }

        public IList<NameQtyDto> Lots { get; set; }
        /// <summary>
        /// Hidden from JSON, so its value stays on the server side of serialization.
        /// </summary>
        [JsonIgnore]
        public int Index { get; set; }
        public OrderItemCustomDataModel CustomData { get; set; }

        public decimal InvoiceQty { get; set; }

        public bool ExcludedFromLandedCost { get; set; }
        public Models.Shared.Dictionaries.AttentionNeededReason.AttentionNeededReasonDto AttentionNeededReason { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }

        /// <summary>
        /// False when UnitOfMeasure is null; otherwise it reflects the unit's IsCased flag. It is
        /// hidden from JSON.
        /// </summary>
        [JsonIgnore]
        public bool IsCasedUom => UnitOfMeasure?.IsCased ?? false;

        /// <summary>
        /// Returns Name from NameDto, which can be null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Options for a ship order email. The parameterless constructor leaves both flags false, and
    /// neither constructor sets AttachSaleOrderPdfId, so it stays null unless assigned.
    /// </summary>
    public class ShipOrderEmailAdditionalModel
    {
        public ShipOrderEmailAdditionalModel()
        {
        }
        /// <summary>
        /// Sets only the two flags, in the order the parameters are given.
        /// </summary>
        public ShipOrderEmailAdditionalModel(bool prefillSendToByCustomer, bool printByDeposit)
        {
            PrefillSendToByCustomer = prefillSendToByCustomer;
            PrintByDeposit = printByDeposit;
        }
       
        public bool PrefillSendToByCustomer { get; set; }
        public bool PrintByDeposit { get; set; }
        public long? AttachSaleOrderPdfId { get; set; }
    }

    /// <summary>
    /// Pairs an invoice id with a ship order id; either can be null.
    /// </summary>
    public class ShipOrderInvoiceIdModel
    {
        public long? InvoiceId { get; set; }
        public long? ShipOrderId { get; set; }
    }

    /// <summary>
    /// Links an invoice line to a sale order line; both ids are nullable.
    /// </summary>
    public class ShipOrderItemInvoiceLinkDto : BaseDto
    {
        public long? InvoiceItemId { get; set; }
        public long? SaleOrderItemId { get; set; }
    }

    /// <summary>
    /// Fulfillment summary with a colour value and a per-line breakdown.
    /// </summary>
    public class ShipOrderFulfillmentModel
    {
        /// <summary>
        /// Starts as an empty list, so it can be appended to without a null check.
        /// </summary>
        public IList<ShipOrderFulfillmentOrderInfoDto> DetailedInfo { get; set; } = new List<ShipOrderFulfillmentOrderInfoDto>();
        public string FulfillmentColorValue { get; set; }
    }

    /// <summary>
    /// One fulfillment detail row: the ordered quantity, the stock available, the expected date and
    /// a colour value for that line.
    /// </summary>
    public class ShipOrderFulfillmentOrderInfoDto : NameDto, IUnitOfMeasured
    {
        public DateTime? ExpectedDate { get; set; }
        public string FulfillmentColorValue { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        /// <summary>
        /// Null when UnitOfMeasure is null; UnitOfMeasureId alone does not fill it.
        /// </summary>
        public string UnitOfMeasureAbbreviation => UnitOfMeasure?.Abbreviation;
        public decimal OrderItemQty { get; set; }
        public string ItemName { get; set; }
        public string VendorName { get; set; }
        public decimal AvailableInStock { get; set; }
        /// <summary>
        /// A nullable int with a separate StatusName; this class does not relate the two.
        /// </summary>
        public int? Status { get; set; }
        public string StatusName { get; set; }
    }

    /// <summary>
    /// An inventory location assigned to a ship order line, with its quantity and whether it is the
    /// primary one.
    /// </summary>
    public class ShipOrderItemInventoryLocationDto : NameDto
    {
        public bool IsPrimary { get; set; }
        public decimal Qty { get; set; }

        /// <summary>
        /// The owning line id is hidden from JSON, so clients see only the location name, primary
        /// flag and quantity.
        /// </summary>
        [JsonIgnore]
        public long ShipOrderItemId { get; set; }
    }
}
