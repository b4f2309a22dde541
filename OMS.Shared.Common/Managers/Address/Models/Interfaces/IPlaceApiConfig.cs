/*
 * Configuration contract supplying the place API key.
 */
namespace OMS.Shared.Common.Managers.Address.Models.Interfaces;

public interface IPlaceApiConfig
{
    string PlaceApiKey { get; }
}
