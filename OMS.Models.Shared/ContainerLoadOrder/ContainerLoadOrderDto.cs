/*
 * Carries a full container load order for reading: number, vendor, shipper, warehouse, ports,
 * dates, status, items, expenses, notes, custom data, tag, attention-needed and open-task fields.
 * Several references come as a pair: a long? id marked JsonIgnore, which Newtonsoft.Json neither
 * writes nor reads, beside a nested object that is serialized. Many properties carry an
 * EmailShortcut attribute that ties them to an EmailShortcutType value. Expenses and OpenUserTasks
 * start as empty lists, while Items, Notes, CustomDictionaries and CustomFields start null.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Emails;

namespace OMS.Models.Shared.ContainerLoadOrder;
public class ContainerLoadOrderDto : NumberDto, ITargetNotes, IContainsCustomDictionary, IIdModel, IContainsCustomFields, IEmailWithVendor, IParentOrderItemCustomData, IDocumentTagHeaderDto, IAttentionNeededHeaderDto, IOpenUserTasksDto
{
    /// <summary>
    /// Only Expenses is created here, so code that reads Items or Notes must allow for null unless
    /// the producer fills them.
    /// </summary>
    public ContainerLoadOrderDto()
    {
        Expenses = new List<ContainerLoadOrderExpenseDto>();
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
    public int OpenUserTasksCount { get; set; }

    /// <summary>
    /// Get-only alias of the inherited Number. Newtonsoft writes it on output, but it cannot be set
    /// from JSON, so the order number arrives only through Number.
    /// </summary>
    [EmailShortcut(EmailShortcutType.ReferenceNumber)]
    public string ReferenceNumber => Number;

    /// <summary>
    /// Ids marked JsonIgnore stay at their default (null) after deserialization, so a round trip
    /// through JSON keeps only the nested Vendor, Shipper, Warehouse and port objects.
    /// </summary>
    [JsonIgnore]
    public long? VendorId { get; set; }
    [EmailShortcut(EmailShortcutType.CustomerOrVendorAddress)]
    public VendorListDto Vendor { get; set; }
    [JsonIgnore]
    public long? ShipperId { get; set; }
    [EmailShortcut(EmailShortcutType.ShipperAddress)]
    public VendorListDto Shipper { get; set; }

    public DateTime? CreateDate { get; set; }
    public DateTime? UpdateDate { get; set; }
    [EmailShortcut(EmailShortcutType.EstimateDepartureDate)]
    public DateTime? EstimateDepartureDate { get; set; }
    [EmailShortcut(EmailShortcutType.SchedDeliveryDate)]
    public DateTime? ScheduledDeliveryDate { get; set; }
    [EmailShortcut(EmailShortcutType.VesselArrivalDate)]
    public DateTime? VesselArrivalDate { get; set; }
    [JsonIgnore]
    public long? WarehouseId { get; set; }
    [EmailShortcut(EmailShortcutType.WarehouseAddress)]
    public WarehouseDto Warehouse { get; set; }
    public decimal Total { get; set; }
    public ContainerLoadOrderStatus Status { get; set; }
    public ContainerLoadOrderSubStatus SubStatus { get; set; }
    public string Barcode { get; set; }

    public IList<ContainerLoadOrderItemDto> Items { get; set; }
    public IList<ContainerLoadOrderExpenseDto> Expenses { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    [JsonIgnore]
    public long? ShipmentContainerId { get; set; }
    [EmailShortcut(EmailShortcutType.ShipmentContainer)]
    public NameDescriptionDto ShipmentContainer { get; set; }
    [JsonIgnore]
    public long? ShipmentExportPortId { get; set; }
    [EmailShortcut(EmailShortcutType.ShipmentExportPortAddress)]
    public ShipmentPortDto ShipmentExportPort { get; set; }
    [JsonIgnore]
    public long? ShipmentImportPortId { get; set; }
    [EmailShortcut(EmailShortcutType.ShipmentImportPortAddress)]
    public ShipmentPortDto ShipmentImportPort { get; set; }
    [EmailShortcut(EmailShortcutType.BookingNumber)]
    public string Booking { get; set; }
    [EmailShortcut(EmailShortcutType.ContainerNumber)]
    public string ContainerNumber { get; set; }
    [EmailShortcut(EmailShortcutType.VesselNumber)]
    public string VesselNumber { get; set; }
    /// <summary>
    /// CanDelete, ApprovedArrivedStatus and ApprovedDepartedStatus are plain bools that default to
    /// false when JSON omits them.
    /// </summary>
    public bool CanDelete { get; set; }
    public bool ApprovedArrivedStatus { get; set; }
    public bool ApprovedDepartedStatus { get; set; }
    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    public IList<CustomFieldValueModel> CustomFields { get; set; }
    public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }
    public VesselDataModel VesselData { get; set; }
    
    public bool IsDeleted { get; set; }
    
    [EmailShortcut(EmailShortcutType.UserName)]
    public string UserName { get; set; }
    
    [EmailShortcut(EmailShortcutType.UserEmail)]
    public string UserEmail { get; set; }
    
    [EmailShortcut(EmailShortcutType.CompanyName)]
    public string CompanyNameSettings { get; set; }

    /// <summary>
    /// Starts empty rather than null. OpenUserTasksCount is a separate value that is never derived
    /// from this list here, so the two can differ.
    /// </summary>
    public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();

}
