/*
 * Configuration contract supplying the barcode lookup API key.
 */
namespace OMS.Shared.Common.Managers.Barcode.Models.Interfaces;

public interface IBarcodeLookupApiConfig
{
    string BarcodeLookupApiKey { get; }
}
