/*
 * Carries one invoice between layers as a serializable object: header money fields, status flags,
 * customer and warehouse references, and line lists of InvoiceItemDto for items and expenses.
 * Foreign-key ids are marked JsonIgnore while the matching nested DTO is serialized, so JSON
 * carries the object rather than the bare key. Several properties carry EmailShortcut attributes
 * that tie them to email template shortcut types. CleanForPublic strips database ids and internal
 * link collections in place, and it reads Items, so that list must be assigned first. Only
 * OpenUserTasks, LandedOrderLinkedToDocuments and ShippingZones start as empty lists, and every
 * other collection starts null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CollectionSettings;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;

namespace OMS.Models.Shared.Invoice;

public class InvoiceDto
    : IdModel,
        IDiscountableOrder,
        ITargetNotes,
        IBrandRelation,
        ICategoryRelation,
        IContainsCurrency,
        IOrderWithCurrency,
        IHaveAddress,
        IContainsCustomDictionary,
        IContainsCustomFields,
        IEmailOrderWithUser,
        IEmailWithCustomer,
        IParentOrderItemCustomData,
        IAltSalesRepRelation,
        IDocumentTagHeaderDto,
        IAttentionNeededHeaderDto,
        IOpenUserTasksDto
{
    /// <summary>
    /// Its property initializer sets it, so it is not null on a new instance even though the
    /// constructor does not touch it.
    /// </summary>
    public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();

    /// <summary>
    /// Only these two lists get defaults here, so callers that add to Items, Notes or other lists
    /// must assign them first.
    /// </summary>
    public InvoiceDto()
    {
        LandedOrderLinkedToDocuments = new List<LandedCostOrderLinkedDocumentModel>();
        ShippingZones = new List<NameDto>();
    }

    /// <summary>
    /// JsonIgnore keeps the raw key out of JSON in both directions, and TaxItem below is what
    /// clients see. This class does not keep the two in step.
    /// </summary>
    [JsonIgnore]
    public long? TaxItemId { get; set; }

    public TaxItemDto? TaxItem { get; set; }
    public decimal TaxRate { get; set; }
    public decimal TaxAmount { get; set; }

    [EmailShortcut(EmailShortcutType.InvoiceNumber)]
    public string InvoiceNumber { get; set; }
    
    [EmailShortcut(EmailShortcutType.InvoiceDate)]
    public DateTime InvoiceDate { get; set; }
    
    public DateTime? DueDate { get; set; }
    [JsonIgnore]
    public long? PaymentTermId { get; set; }
    public PaymentTermDto? PaymentTerm { get; set; }
    
    [JsonIgnore]
    public long? CustomerId { get; set; }
    /// <summary>
    /// Read-only alias of InvoiceNumber with no setter, so it reflects later changes to
    /// InvoiceNumber. The JSON serializer writes it out but never reads it back in.
    /// </summary>
    public string Number => InvoiceNumber;
    /// <summary>
    /// Derived from the nested SalesRep object, not from the ignored SalesRepId field. It is null
    /// whenever SalesRep is null or has no Id.
    /// </summary>
    public long? SalesRepresentativeId => SalesRep?.Id;
    
    /// <summary>
    /// Four shortcut types sit on this one property. Only the first has no InnerPropertyName, and
    /// the other three name CustomerShortDto members through nameof, so renaming those members
    /// updates these references at compile time.
    /// </summary>
    [EmailShortcut(EmailShortcutType.CompanyCustomerName)]
    [EmailShortcut(EmailShortcutType.CustomerFirstName, InnerPropertyName = nameof(CustomerShortDto.FirstName))]
    [EmailShortcut(EmailShortcutType.CustomerLastName, InnerPropertyName = nameof(CustomerShortDto.LastName))]
    [EmailShortcut(EmailShortcutType.CustomerMiddleName, InnerPropertyName = nameof(CustomerShortDto.MiddleName))]
    public CustomerShortDto? Customer { get; set; }
    public string? Email { get; set; }
    public string? MainPhone { get; set; }
    public string? Mobile { get; set; }
    public decimal SubTotal { get; set; }
    public decimal Total { get; set; }
    
    /// <summary>
    /// The format string is a composite format that puts a literal dollar sign before the value in
    /// N2 form, so 1234.5 becomes $1,234.50 under an en-US culture. Nothing here derives this value
    /// from Total, so it must be filled separately, and it stays out of JSON.
    /// </summary>
    [EmailShortcut(EmailShortcutType.InvoiceTotal, "${0:N2}")]
    [JsonIgnore]
    public decimal EmailTotal { get; set; }
    
    public InvoiceType Type { get; set; }
    public InvoiceSubStatus SubStatus { get; set; }
    public bool CanModify { get; set; }
    public bool CanApprove { get; set; }
    public bool CanChangeWarehouse { get; set; }
    
    [EmailShortcut(EmailShortcutType.InvoiceCustomerPO)]
    public string CustomerPO { get; set; }
    public bool CustomerPoRequired { get; set; }
    public int OpenUserTasksCount { get; set; }
    public int CompletedUserTasksCount { get; set; }
    public long? TagId { get; set; }
    public string TagName { get; set; }
    public string TagColor { get; set; }
    public string TagHighlightColor { get; set; }
    public long? AttentionNeededReasonId { get; set; }
    public string AttentionNeededReasonName { get; set; }
    public string AttentionNeededReasonDescription { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }
    public string AttentionNeededOriginUserName { get; set; }
    public long? CreatedFromShippingRouteId { get; set; }
    public string CreatedFromShippingRouteNumber { get; set; }
    public PriceLevelType PriceLevelType { get; set; }

    [JsonIgnore]
    public string? Fax { get; set; }

    [JsonIgnore]
    public string? AltFax { get; set; }
    public decimal? DiscountAmount { get; set; }
    public decimal? DiscountRate { get; set; }
    public bool DiscountTaxable { get; set; }
    public string? Barcode { get; set; }
    
    [EmailShortcut(EmailShortcutType.CompanyName)]
    public string? CompanyNameSettings { get; set; }
    public string? TermsAndConditions { get; set; }
    [JsonIgnore]
    public long? WarehouseId { get; set; }
    public WarehouseDto Warehouse { get; set; }
    [JsonIgnore]
    public long? AllocationWarehouseId { get; set; }
    public WarehouseDto AllocationWarehouse { get; set; }
    public bool CanDelete { get; set; }
    public bool CanCreateAdvanceBillingSaleOrder { get; set; }
    [JsonIgnore]
    public long? CurrencyId { get; set; }
    public CurrencyDto? Currency { get; set; }
    [JsonIgnore]
    public long? SalesRepId { get; set; }
    public SalesRepresentativeDto SalesRep { get; set; }
    public PaymentDto Payment { get; set; }
    public decimal? ExchangeRate { get; set; }
    public DateTime? PickupDate { get; set; }
    public bool NotTrackableInventoryOrder { get; set; }
    public decimal Refund { get; set; }
    
    [EmailShortcut(EmailShortcutType.InvoiceUserName)]
    public string UserName { get; set; }
    
    [EmailShortcut(EmailShortcutType.InvoiceUserEmail)]
    public string UserEmail { get; set; }
    public decimal? AmountDue { get; set; }
    
    /// <summary>
    /// Uses the same dollar format as EmailTotal. It is nullable like AmountDue and is likewise not
    /// computed from it in this class.
    /// </summary>
    [EmailShortcut(EmailShortcutType.InvoiceAmountDue, "${0:N2}")]
    [JsonIgnore]
    public decimal? EmailAmountDue { get; set; }
    public bool SkipSync { get; set; }
    public bool ShowOrderTotalOnWebAndPdf { get; set; }
    public bool ShowItemAmountOnWebAndPdf { get; set; }
    public bool HideItemNameOnPdf { get; set; }
    public string CreatedBy { get; set; }
    public bool HasLabel { get; set; }
    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }
    public bool IsDropShip { get; set; }
    public bool IsDeleted { get; set; }
    public decimal? TotalCogs { get; set; }
    public IList<long> ShipOrderIds { get; set; }
    public IList<long> ItemReceiptIds { get; set; }
    public bool LandedCostWasAdded { get; set; }
    public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }
    public bool AppliedAsLandedCost { get; set; }
    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    public IList<CustomFieldValueModel> CustomFields { get; set; }
    
    public IList<OrderAddressDto> OrderAddresses { get; set; }
    public IList<CommonPaymentPartDto> PaymentParts { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public IList<NameDto> SaleOrderNumbers { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    public IList<InvoiceItemDto> Items { get; set; }
    public IList<InvoiceItemDto> Expenses { get; set; }
    public IList<JournalEntry.JournalEntryItemDto> JournalItems { get; set; }
    public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }
    public OrderPaymentTermSettingsDto OrderPaymentTermSettings { get; set; }
    public decimal? DepositPercent { get; set; }
    public decimal? DepositAmount { get; set; }
    public decimal DepositPaidAmount { get; set; }
    public DateTime? LastDepositDate { get; set; }
    public List<SalesRepresentativeDto> AltSalesReps { get; set; }
    public Guid UniqueId { get; set; }
    public IList<NameDto> ShippingZones { get; set; }
    public bool LandedCostNotFullyApplied { get; set; }
    public decimal? PaymentOptionsCreditCardTotal { get; set; }
    public decimal? PaymentOptionsCheckCashTotal { get; set; }
    public IList<NameDto> PurchaseOrderNumbers { get; set; }
    public CompanyInfoSettingDto CompanyInfo { get; set; }
    public bool HasZeroRateItems { get; set; }

    /// <summary>
    /// Returns InvoiceNumber as it is, so the result is null when no number is set.
    /// </summary>
    public override string ToString()
    {
        return InvoiceNumber;
    }

    /// <summary>
    /// Strips identifiers before the invoice is exposed outside. The root Id and the Id of each
    /// nested header object are set to null, each step guarded against a missing object, and then
    /// internal link collections are dropped. Changes happen in place on the shared instances, so
    /// any other holder of the same nested object sees its Id cleared too. Calling it twice gives
    /// the same result.
    /// </summary>
    public void CleanForPublic()
    {
        Id = null;
        if (TaxItem != null)
        {
            TaxItem.Id = null;
        }

        if (PaymentTerm != null)
        {
            PaymentTerm.Id = null;
        }

        if (SalesRep != null)
        {
            SalesRep.Id = null;
        }

        if (Customer != null)
        {
            Customer.Id = null;
        }

        if (Warehouse != null)
        {
            Warehouse.Id = null;
        }

        if (AllocationWarehouse != null)
        {
            AllocationWarehouse.Id = null;
        }

        if (Currency != null)
        {
            Currency.Id = null;
        }

        // Setting these to null drops the references without emptying the lists, so any other
        // holder of the same list keeps its contents.
        ShipOrderIds = null;
        LandedOrderLinkedToDocuments = null;
        SaleOrderNumbers = null;
        JournalItems = null;
        OrderPaymentTermSettings = null;
        AltSalesReps = null;

        // Items is enumerated without a null check, so it must be assigned before this call. Lines
        // with no Item are skipped, and only the Item's Id is cleared, not the line's own Id.
        foreach (var item in Items)
        {
            if (item.Item != null)
            {
                item.Item.Id = null;
            }
        }
    }
}
