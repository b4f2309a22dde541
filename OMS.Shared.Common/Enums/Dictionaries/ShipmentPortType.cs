/*
 * Shipment port types. ExportPort is the zero default.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Dictionaries;

public enum ShipmentPortType
{
    [Description("Export Port")]
    [Name("Export Port")]
    ExportPort = 0,

    [Description("Import Port")]
    [Name("Import Port")]
    ImportPort = 1,
    /// <summary>
    /// ASEAPort has only a Description and no Name, and it takes value 4.
    /// </summary>
    [Description("ASEA Port")]
    ASEAPort = 4,
}
