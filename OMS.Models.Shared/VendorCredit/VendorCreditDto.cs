/*
 * Full vendor credit document. It has header fields such as number, vendor, dates, totals, type
 * and status, plus tag, attention-needed and open-task summaries. It also holds shipping and
 * currency data, landed cost state, and links to an item receipt, a customer credit and a bill.
 * Item, expense, address, journal entry, label and custom data collections complete it. Several
 * properties carry EmailShortcut attributes naming an email shortcut type. Foreign-key ids for
 * vendor, warehouse and currency are JsonIgnore, so Newtonsoft.Json exchanges only the nested
 * objects for them.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;
using Newtonsoft.Json;

namespace OMS.Models.Shared.VendorCredit;

public class VendorCreditDto : NumberDto, ITargetNotes, IBrandRelation, ICategoryRelation, IContainsCurrency,
    IOrderWithCurrency, IHaveAddress, ILabelRelation, IEmailWithVendor, IParentOrderItemCustomData, IContainsCustomDictionary, IContainsCustomFields, IDocumentTagHeaderDto, IAttentionNeededHeaderDto, IOpenUserTasksDto
{
    /// <summary>
    /// Initialized to an empty list, so a fresh instance has no null here.
    /// </summary>
    public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();

    /// <summary>
    /// The constructor gives LandedOrderLinkedToDocuments an empty list; every other collection
    /// declared in this class except OpenUserTasks starts null.
    /// </summary>
    public VendorCreditDto()
    {
        LandedOrderLinkedToDocuments = new List<LandedCostOrderLinkedDocumentModel>();
    }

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

    public string CreatedFromShippingRouteNumber { get; set; }
    
    /// <summary>
    /// Count kept separately from the OpenUserTasks list; nothing here keeps them equal.
    /// </summary>
    public int OpenUserTasksCount { get; set; }

    /// <summary>
    /// Getter-only alias of the inherited Number, so setting Number changes it and JSON input
    /// cannot set it.
    /// </summary>
    [EmailShortcut(EmailShortcutType.VendorCreditNumber)]
    public string VendorCreditNumber => Number;

    public string Barcode { get; set; }

    [JsonIgnore] public long? VendorId { get; set; }

    /// <summary>
    /// The VendorName shortcut sits on the whole VendorListDto, not on a name string.
    /// </summary>
    [EmailShortcut(EmailShortcutType.VendorName)]
    public VendorListDto Vendor { get; set; }

    [EmailShortcut(EmailShortcutType.ReturnDate)]
    public DateTime? ReturnDate { get; set; }

    public string ReferenceNumber { get; set; }

    /// <summary>
    /// Non-nullable, so an unset total is 0.
    /// </summary>
    public decimal Total { get; set; }

    public VendorCreditType Type { get; set; }
    public VendorCreditStatus Status { get; set; }
    public VendorCreditSubStatus SubStatus { get; set; }

    public string TermsAndConditions { get; set; }

    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }

    [JsonIgnore] public long? WarehouseId { get; set; }
    public WarehouseDto Warehouse { get; set; }

    public string ShippingAddress { get; set; }

    public bool CanChangeShipTo { get; set; }

    /// <summary>
    /// ShippingZoneId has no JsonIgnore, so it travels in JSON along with ShippingZone, unlike the
    /// vendor, warehouse and currency ids.
    /// </summary>
    public long? ShippingZoneId { get; set; }

    public bool ShippingZoneManuallySet { get; set; }

    public NameDto ShippingZone { get; set; }

    public DateTime? RequestedPickupDate { get; set; }

    /// <summary>
    /// Only the nested Currency is written or read by Newtonsoft.Json; this id is skipped.
    /// </summary>
    [JsonIgnore] public long? CurrencyId { get; set; }
    public CurrencyDto Currency { get; set; }

    public decimal? ExchangeRate { get; set; }

    public bool AppliedAsLandedCost { get; set; }

    public decimal LandedCostUnallocatedAmount { get; set; }

    public bool NotTrackableInventoryOrder { get; set; }

    public NameDto LinkedItemReceipt { get; set; }

    public CustomerCreditShortModel LinkedCustomerCredit { get; set; }

    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public IList<VendorCreditItemDto> Items { get; set; }
    public IList<VendorCreditExpenseDto> Expenses { get; set; }
    public IList<OrderAddressDto> OrderAddresses { get; set; }
    public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }
    public IList<VendorCreditJournalEntryItemDto> VendorCreditJournalEntryItems { get; set; }
    public List<LabelDto> Labels { get; set; }

    public bool SkipSync { get; set; }
    public bool IsDeleted { get; set; }
    /// <summary>
    /// CompanyNameSettings and UserName are plain strings marked as the CompanyName and UserName
    /// email shortcuts.
    /// </summary>
    [EmailShortcut(EmailShortcutType.CompanyName)]
    public string CompanyNameSettings { get; set; }
    [EmailShortcut(EmailShortcutType.UserName)]
    public string UserName { get; set; }

    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }

    public IList<CustomFieldValueModel> CustomFields { get; set; }

    public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }
    public long? BillId { get; set; }

    /// <summary>
    /// Returns the inherited Number, so null when no number has been set.
    /// </summary>
    public override string ToString()
    {
        return Number;
    }
}
