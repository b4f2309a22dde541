/*
 * Filter flag that asks for vendor codes to be loaded.
 */
namespace OMS.Models.Shared.Filter.Interfaces.Vendor;
public interface IVendorCodeFilter
{
    public bool LoadVendorCode { get; set; }
}
