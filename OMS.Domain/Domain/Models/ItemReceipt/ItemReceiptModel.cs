/*
 * Holds a whole item receipt: header data such as number, vendor, type, status, dates and
 * warehouse, the totals, the receipt lines in OrderItems and Items, addresses, notes, checklist
 * and custom data. Its only logic is a few read-only properties derived from Vendor and Items and
 * a ToString that returns the number. Several properties carry EmailShortcut tags that tie them to
 * email template shortcut types, and the interfaces it implements let shared order, email and
 * custom data code work with it.
 */
using System.Collections.ObjectModel;
using OMS.Domain.Models.Note;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.ItemReceipt;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Models.Order;

namespace OMS.Domain.Models.ItemReceipt;

public class ItemReceiptModel : IdModel, IOrderNoteSource, IBrandRelation, ICategoryRelation, IEmailWithVendor,
    IBaseOrderModel<ItemReceiptItemModel>, IEmailWithChecklist, IContainsCustomDictionary, IContainsCustomFields,
    IParentOrderItemCustomData
{
    /// <summary>
    /// The EmailShortcut tags in this class link a property's value to an email template shortcut
    /// type; this one is the receipt number.
    /// </summary>
    [EmailShortcut(EmailShortcutType.ItemReceiptNumber)]
    public string Number { get; set; }
    
    /// <summary>
    /// Barcode is used to get Item Receipt number
    /// </summary>
    public string Barcode { get; set; }

    [EmailShortcut(EmailShortcutType.ItemReceiptReferenceNumber)]
    public string ReferenceNumber { get; set; }
    public string TruckingInfo { get; set; }
    public string UniqueId { get; set; }
    public string UniqueIdInt { get; set; }
    public VendorListDto Vendor { get; set; }
    
    /// <summary>
    /// Read-only and derived from Vendor, so it is null when no vendor is set and cannot be
    /// assigned on its own.
    /// </summary>
    [EmailShortcut(EmailShortcutType.VendorName)]
    public string VendorName => Vendor?.Name;
    
    public ItemReceiptType Type { get; set; }
    
    public ItemReceiptStatus Status { get; set; }
    
    [EmailShortcut(EmailShortcutType.ReceiptReturnDate)]
    public DateTime? ReceiptReturnDate { get; set; }
    
    /// <summary>
    /// Date – OrderDate
    /// DateRange – ScheduleStartDate - ScheduleEndDate
    /// </summary>
    public OrderDateModel DeliveryDate { get; set; }

    public decimal SubTotal { get; set; }
    
    public decimal Total { get; set; }
    
    public IList<ItemReceiptItemModel> OrderItems { get; set; }
    
    public string TermsAndConditions { get; set; }
    
    public ItemReceiptPartialReceiveActionType PartialReceiveActionType { get; set; }
    
    public string ShippingAddress { get; set; }
    
    public WarehouseDto Warehouse { get; set; }

    public long? AreaId { get; set; }

    public OMS.Models.Shared.Dictionaries.DynamicDictionary.DynamicDictionaryDto Area { get; set; }
    
    public PaymentTermDto PaymentTerm { get; set; }
    
    public string CreatedBy { get; set; }
    /// <summary>
    /// CompanyNameFromSettings - company name from SettingsValue
    /// </summary>
    public string CompanyNameFromSettings { get; set; }
    
    public bool Consignment { get; set; }
    
    /// <summary>
    /// Dropship mode for closing dropship in IR Checklist
    /// </summary>
    public bool IsDropShipMode { get; set; }
    
    /// <summary>
    /// ActualInvoiceAndBillDate - user input in IR Checklist
    /// </summary>
    public DateTime? ActualInvoiceAndBillDate { get; set; }

    public bool HasLinkedSaleOrders { get; set; }
    
    public OrderAddressDto OrderShippingAddress { get; set; }
    
    public OrderAddressDto? CustomerBillingAddress { get; set; }

    public OrderAddressDto? OrderBillingAddress { get; set; }

    /// <summary>
    /// Starts as true, so a new receipt allows changing the ship-to address unless a caller sets it
    /// to false.
    /// </summary>
    public bool CanChangeShipTo { get; set; } = true;

    public ObservableCollection<OrderNoteModel> Notes { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    /// <summary>
    /// A second list of receipt lines alongside OrderItems; HasProductionSchedulingItems reads this
    /// list, not OrderItems.
    /// </summary>
    public IList<ItemReceiptItemModel> Items { get; set; }
    

    /// <summary>
    /// This property contain items of packing that linked to the current IR
    /// </summary>
    public IList<ItemReceiptPackingItemDto> PackingItems { get; set; }
    
    public IList<long> InitVendorCreditIds { get; set; }
    /// <summary>
    /// Derived from Vendor like VendorName, so it is null when Vendor is null.
    /// </summary>
    public long? VendorId => Vendor?.Id;
    
    [EmailShortcut(EmailShortcutType.CompanyName)]
    public string CompanyNameSettings { get; set; }
    public OrderChecklistDto OrderChecklist { get; set; }
    public bool FromProduction { get; set; }
    
    /// <summary>
    /// True when any line in Items has a ProductionSchedulingId. The comparison with true turns the
    /// null from a null Items list into false. Example: lines with ids null and 5 give true; Items
    /// null gives false.
    /// </summary>
    public bool HasProductionSchedulingItems => Items?.Any(x => x.ProductionSchedulingId != null) == true;
    
    public bool FromTransfer { get; set; }
    
    public bool FromPurchaseOrder { get; set; }

    public IList<ActionModel>? Actions { get; set; }
    /// <summary>
    /// Starts as an empty dictionary, so lookups and additions work on a new model without a null
    /// check, unless a caller sets it to null.
    /// </summary>
    public IDictionary<EmailShortcutType, string> ReportPaths { get; set; } = new Dictionary<EmailShortcutType, string>();

    public bool IsDeleted { get; set; }

    [EmailShortcut(EmailShortcutType.ChecklistTitle)]
    public string ChecklistTitle { get; set; }

    [EmailShortcut(EmailShortcutType.ChecklistNotes)]
    public string ChecklistLog { get; set; }

    /// <summary>
    /// Returns the receipt number as the text form of the model.
    /// </summary>
    public override string ToString() => Number;
    
    public IList<CustomDictionaryOrderValueModel>? CustomDictionaries { get; set; }
    
    public IList<CustomFieldValueModel>? CustomFields { get; set; }
    
    public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }
    
    public WarehouseDto TransferToWarehouse { get; set; }
}
