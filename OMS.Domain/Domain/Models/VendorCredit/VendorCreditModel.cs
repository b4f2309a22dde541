/*
 * Vendor credit document: number, dates, type, status, vendor, warehouse, shipping zone and
 * addresses, currency, item and expense lines, landed-cost links, journal entries, custom fields
 * and dictionaries, document tag and attention-needed fields, and user-task counts. Properties
 * marked EmailShortcut are tagged with an email shortcut type. Two members read through to others:
 * VendorId follows Vendor, and OrderItems is another name for Items.
 */
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Models.Order;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.VendorCredit;
namespace OMS.Domain.Models.VendorCredit;

public class VendorCreditModel : IdModel, IOrderNoteSource, IBrandRelation, ICategoryRelation, IOrderWithCurrency, ILabelRelation,
                                 IEmailWithVendor, IBaseOrderModel<VendorCreditItemModel>, IParentOrderItemCustomData, IContainsCustomDictionary,
                                 IContainsCustomFields, IDocumentUserTasksModel, IDocumentTagAttentionModel
{
    /// <summary>
    /// Number is both the email shortcut for the credit number and what ToString returns.
    /// </summary>
    [EmailShortcut(EmailShortcutType.VendorCredit_Number)]
    public string Number { get; set; }

    public string Barcode { get; set; }

    [EmailShortcut(EmailShortcutType.VendorCredit_ReturnDate)]
    public DateTime? ReturnDate { get; set; }

    public string ReferenceNumber { get; set; }

    /// <summary>
    /// Sub total amount of all items
    /// </summary>
    public decimal Total { get; set; }

    public VendorCreditType Type { get; set; }

    public VendorCreditStatus Status { get; set; }

    public VendorCreditSubStatus SubStatus { get; set; }

    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

    [EmailShortcut(EmailShortcutType.VendorCredit_Vendor)]
    public VendorListDto Vendor { get; set; }

    /// <summary>
    /// Item lines; OrderItems reads and writes this same property, so replacing either one replaces
    /// both.
    /// </summary>
    public IList<VendorCreditItemModel> Items { get; set; }

    public IList<VendorCreditExpenseModel> Expenses { get; set; }

    public string TermsAndConditions { get; set; }

    public ObservableCollection<OrderNoteModel> Notes { get; set; }

    public WarehouseDto Warehouse { get; set; }

    public NameDto ShippingZone { get; set; }

    /// <summary>
    /// If ShippingZoneManuallySet is true, shipping zone is manually set by user, otherwise is given automatically on Shipto change
    /// </summary>
    public bool ShippingZoneManuallySet { get; set; }

    public DateTime? RequestedPickupDate { get; set; }

    public string ShippingAddress { get; set; }

    /// <summary>
    /// Shipping address
    /// This property is used to create/update shipping order address
    /// </summary>
    public OrderAddressDto OrderShippingAddress { get; set; }

    public OrderAddressDto OrderBillingAddress { get; set; }

    public bool CanChangeShipTo { get; set; }

    /// <summary>
    /// Plain stored landed-cost values; no logic here updates the unallocated amount.
    /// </summary>
    public bool AppliedAsLandedCost { get; set; }
    public decimal LandedCostUnallocatedAmount { get; set; }

    /// <summary>
    /// Envelope property of confirmation modal on save. In api used as decision maker while it doesn't need to be stored in db
    /// </summary>
    public bool NeedToUnlinkAllLandedCost { get; set; }

    public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }
    public IList<VendorCreditJournalEntryItemDto> VendorCreditJournalEntryItems { get; set; }

    /// <summary>
    /// Brands, of which are at least one item from items belongs to
    /// </summary>
    public List<BrandDto> Brands { get; set; }

    /// <summary>
    /// Categories, of which are at least one item from items belongs to
    /// </summary>
    public List<NameDescriptionDto> Categories { get; set; }
    public List<LabelDto> Labels { get; set; }
    public CurrencyDto Currency { get; set; }
    /// <summary>
    /// ExchangeRate is optional; nothing here derives it from Currency.
    /// </summary>
    public decimal? ExchangeRate { get; set; }
    public bool NotTrackableInventoryOrder { get; set; }

    /// <summary>
    /// Read-only and evaluated on each read: null when Vendor is null, otherwise Vendor's Id, so it
    /// cannot differ from Vendor.
    /// </summary>
    public long? VendorId => Vendor?.Id;
    
    public NameDto LinkedItemReceipt { get; set; }

    public CustomerCreditShortModel LinkedCustomerCredit { get; set; }

    [EmailShortcut(EmailShortcutType.CompanyNameSettings)]
    public string CompanyNameSettings { get; set; }

    [EmailShortcut(EmailShortcutType.Management_UserName)]
    public string UserName { get; set; }
    public bool SkipSync { get; set; }
    /// <summary>
    /// Stored separately from Total; nothing here computes either value from the item lines.
    /// </summary>
    public decimal SubTotal { get; set; }
    /// <summary>
    /// Alias for Items: both names read and write one list reference, so an item added through one
    /// is seen through the other.
    /// </summary>
    public IList<VendorCreditItemModel> OrderItems
    {
        get => Items;
        set => Items = value;
    }
    
    public bool IsDeleted { get; set; }
    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    public IList<CustomFieldValueModel> CustomFields { get; set; }
    public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }
    public long? BillId { get; set; }

    /// <summary>
    /// Document tag data is kept flat as id, name and colors rather than as a nested object.
    /// </summary>
    public long? TagId { get; set; }
    public string TagName { get; set; }
    public string TagColor { get; set; }
    public string TagHighlightColor { get; set; }
    /// <summary>
    /// The attention-needed reason is likewise flattened into an id, a name and a description,
    /// along with when and by whom it was set.
    /// </summary>
    public long? AttentionNeededReasonId { get; set; }
    public string AttentionNeededReasonName { get; set; }
    public string AttentionNeededReasonDescription { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }
    public long? CreatedFromShippingRouteId { get; set; }
    public string CreatedFromShippingRouteNumber { get; set; }
    /// <summary>
    /// The counts are stored values; nothing here derives OpenUserTasksCount from OpenUserTasks, so
    /// the two can differ.
    /// </summary>
    public int OpenUserTasksCount { get; set; }
    public IList<UserTaskListItemModel> OpenUserTasks { get; set; }
    public int CompletedUserTasksCount { get; set; }

    /// <summary>
    /// Shows the credit number, or null when Number is unset.
    /// </summary>
    public override string ToString()
    {
        return Number;
    }
}
