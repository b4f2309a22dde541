/*
 * Named, described shipment port with a port type and its linked warehouses.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Dictionaries;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.Shipment;

public class ShipmentPortDto : NameDescriptionDto
{
  public ShipmentPortType Type { get; set; }
  public IList<WarehouseDto> Warehouses { get; set; }
}
