/*
 * Carries a smaller set of order header fields with its addresses, notes, labels and a list of
 * SaveSaleOrderItemShortWebContract lines. Every property name here except Items also appears on
 * SaveSaleOrderDto.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Models.Shared.SaleOrder.Save;

public class SaveSaleOrderShortWebContract : BaseDto, IHaveAddress, ITargetNotes
{
    public DateTime? ShipmentDate { get; set; }
    public DateTime? ShipmentDateFrom { get; set; }
    public DateTime? ShipmentDateTo { get; set; }
    public string ShipmentDateMessage { get; set; }
    public TimeFrameType ShipmentDateTimeFrameType { get; set; }
    public string CustomerPO { get; set; }
    public long? CarrierId { get; set; }
    public long? TruckTypeId { get; set; }
    public long? PaymentTermId { get; set; }
    public long? SalesRepresentativeId { get; set; }
    public long? ZoneId { get; set; }
    public long? ShippingMethodId { get; set; }
    public bool? OverrideOnHold { get; set; }
    public IList<OrderAddressDto> OrderAddresses { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    /// <summary>
    /// Labels alone starts as an empty list. OrderAddresses, Notes and Items stay null until set.
    /// </summary>
    public List<LabelDto> Labels { get; set; } = [];
    public IList<SaveSaleOrderItemShortWebContract> Items { get; set; }
}
