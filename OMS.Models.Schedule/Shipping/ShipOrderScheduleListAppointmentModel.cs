/*
 * Extends Appointment with ship-order, customer, invoice and status fields for a schedule calendar
 * entry. Model can carry the full ShipOrderScheduleListItemModel row alongside these flattened
 * fields.
 */
using System;
using System.Collections.Generic;

using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Invoice;

namespace OMS.Models.Schedule.Shipping;

public class ShipOrderScheduleListAppointmentModel: Appointment
{
    public NameDto SourceOrder { get; set; }
    public string SourceOrderName { get; set; }
    
    public NameDto ShipOrder { get; set; }
    /// <summary>
    /// Typed as NameDto, unlike the string SourceOrderName.
    /// </summary>
    public NameDto ShipOrderName { get; set; }
    
    public long? CustomerId { get; set; }
    public string CustomerName { get; set; }
    public string CustomerDisplayName { get; set; }
    public DateTime? Date { get; set; }
    
    /// <summary>
    /// Nullable, so an unset total stays distinct from a zero total.
    /// </summary>
    public decimal? InvoiceTotal { get; set; }
    public long? ShippingRouteId { get; set; }
    public string TruckingInfo { get; set; }
    
    public bool IsReadyToShip{ get; set; }
    public bool IsReadyToPick { get; set; }
    public bool IsOnHold { get; set; }
    
    public ShipOrderScheduleListItemModel Model { get; set; }
    public IList<InvoiceOrderShortInfoDto> AllInvoices { get; set; }
}
