/*
 * Holds vessel details, all as strings, including numeric-looking ones such as DWT and YearBuilt,
 * so nothing is parsed or range-checked here.
 */
namespace OMS.Models.Shared.ContainerLoadOrder;

public class VesselDataModel
{
    public string ShipName { get; set;}
    public string MMSI { get; set;}
    public string Imo { get; set;}
    public string ShipId { get; set;}
    public string CallSign { get; set;}
    public string TypeName { get; set;}
    public string DWT { get; set;}
    public string Flag { get; set;}
    public string Country { get; set;}
    public string YearBuilt { get; set;}
    public string MTUrl { get; set;}
}
