/*
 * Configuration contract supplying the API key and base URL for OpenRouteService calls.
 */
namespace OMS.Shared.Common.Managers.Address.Models.Interfaces;

public interface IOpenRouteServiceConfig
{
    string ApiKey { get; }

    string BaseUrl { get; }
}
