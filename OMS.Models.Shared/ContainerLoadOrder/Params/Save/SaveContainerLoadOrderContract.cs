/*
 * Input for saving a container load order: header ids, dates, status, shipment data, items,
 * expenses, notes, custom dictionaries and fields, vessel data, and boolean save options. Unlike
 * ContainerLoadOrderDto, references travel only as ids, and the arrival date is named
 * VesselArriveDate rather than VesselArrivalDate.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.ContainerLoadOrder.Params.Save;

public class SaveContainerLoadOrderContract : NumberDto, IContainsCustomDictionary, IIdModel, IContainsCustomFields
{
    /// <summary>
    /// Only Expenses starts as an empty list. Items and Notes stay null unless they are sent.
    /// </summary>
    public SaveContainerLoadOrderContract()
    {
        Expenses = new List<SaveContainerLoadOrderExpenseContract>();
    }
    
    public long? VendorId { get; set; }
    public long? ShipperId { get; set; }
    public DateTime? EstimateDepartureDate { get; set; }
    public DateTime? VesselArriveDate { get; set; }
    public DateTime? ScheduledDeliveryDate { get; set; }
    public long? WarehouseId { get; set; }
    public ContainerLoadOrderStatus Status { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    public IList<SaveContainerLoadOrderItemContract> Items { get; set; }
    public IList<SaveContainerLoadOrderExpenseContract> Expenses { get; set; }
    public long? ShipmentContainerId { get; set; }
    public long? ShipmentExportPortId { get; set; }
    public long? ShipmentImportPortId { get; set; }
    public string Booking { get; set; }
    public string ContainerNumber { get; set; }
    public string VesselNumber { get; set; }
    public long? ContainerId { get; set; }
    public bool ApprovedArrivedStatus { get; set; }
    public bool ApprovedDepartedStatus { get; set; }
    /// <summary>
    /// NeedToSaveItems, AutoReceive, IsSaveAndReceipt and LinkItemsToVendor are plain bools, so any
    /// flag left out of the request is false.
    /// </summary>
    public bool NeedToSaveItems { get; set; }
    public bool AutoReceive { get; set; }
    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    public IList<CustomFieldValueModel> CustomFields { get; set; }
    public VesselDataModel VesselData { get; set; }
    public bool IsSaveAndReceipt { get; set; }
    
    public bool LinkItemsToVendor { get; set; }
}
