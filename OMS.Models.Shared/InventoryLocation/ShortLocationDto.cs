/*
 * Describes a location briefly: quantity, unit of measure as both id and object, warehouse, date
 * and freight packing id and name.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using Newtonsoft.Json;
using System;

namespace OMS.Models.Shared.InventoryLocation
{
    public class ShortLocationDto : NameDto, IUomLocation
    {
        public decimal Qty { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public NameDto Warehouse { get; set; }
        public DateTime? Date { get; set; }
        public long? FreightPackingId { get; set; }
        public string FreightPackingName { get; set; }
    }
}
