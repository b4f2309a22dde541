using System.Collections.Generic;

namespace OMS.Models.Shared.Warehouse
{
    /// <summary>
    /// How a warehouse numbers what it creates (e.g. pallets): by the system, or from a preset
    /// list of external numbers.
    /// </summary>
    public class WarehouseSettingsDto
    {
        public WarehouseSettingsType NumberingType { get; set; }

        public IList<string> ExternalNumbersList { get; set; } = new List<string>();
    }

    /// <summary>
    /// The numbering a warehouse uses.
    /// </summary>
    public enum WarehouseSettingsType
    {
        None = 0,
        System = 1,
        External = 2,
    }
}
