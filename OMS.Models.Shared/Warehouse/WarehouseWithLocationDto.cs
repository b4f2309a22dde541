/*
 * A named warehouse with an optional default location and a single-location flag.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Warehouse
{
    public class WarehouseWithLocationDto : NameDto
    {
        public long? DefaultLocationId { get; set; }

        public bool IsSingleLocation { get; set; }
    }
}
