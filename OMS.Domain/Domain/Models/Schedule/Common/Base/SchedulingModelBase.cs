/*
 * Common fields for scheduling rows. SchedulingModelBase extends NameDto with the grouped ids,
 * customer and ship-to data, quantity, machine count, scheduled date and zone. The abstract
 * SchedulingModelPlanBase adds planning data: in-production and production schedule quantities,
 * several dates (pre-shipping, inventory-available, production schedule), confirmation status and
 * user, truck and stop count, inventory availability, production status, a total and linked
 * production plan ids.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Models.Shared.Base;
using OMS.Models.Schedule.Production.Enums;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.Schedule.Common.Base;

public class SchedulingModelBase : NameDto
{
    public IList<long> Ids { get; set; }

    public string CustomerName { get; set; }
    public string CustomerDisplayName { get; set; }
    public string CustomerPO { get; set; }
    public string ShipTo { get; set; }

    public decimal Qty { get; set; }
    public int MachineCount { get; set; }

    public DateTime? ScheduledDate { get; set; }

    public string ZoneName { get; set; }
}

/// <summary>
/// Abstract, so it is only used through derived plan models.
/// </summary>
public abstract class SchedulingModelPlanBase : SchedulingModelBase
{
    public decimal? InProd { get; set; }

    public DateTime? PreShippingDate { get; set; }

    public SaleOrderProductionConfirmationStatus ProductionConfirmationStatus { get; set; }
    public string ConfirmationUserName { get; set; }

    public string TruckName { get; set; }
    public int StopCount { get; set; }

    public InventoryAvailabilityType InventoryAvailability { get; set; }

    public DateTime? InventoryAvailableDate { get; set; }

    public DateTime? ProductionScheduleDate { get; set; }

    public ProductionStatus ProductionStatus { get; set; }

    public decimal Total { get; set; }

    public decimal? ProdScheduleQty { get; set; }

    public long[] ProductionPlanIds { get; set; }
}
