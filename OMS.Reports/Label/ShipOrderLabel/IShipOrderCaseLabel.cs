/*
 * Declares two read-write flags and one string setting that implementers must expose.
 */
namespace OMS.Reports.Label.ShipOrderLabel;

public interface IShipOrderCaseLabel
{
    public bool ShowItemLocation { get; set; }
    public bool IsReserveLabel { get; set; }
    public string UnitPerCaseName { get; set; }
}
