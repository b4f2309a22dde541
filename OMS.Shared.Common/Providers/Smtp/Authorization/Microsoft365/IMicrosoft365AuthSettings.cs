/*
 * Supplies the Microsoft 365 client id and tenant id, both read asynchronously.
 */
using System.Threading.Tasks;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365;

public interface IMicrosoft365AuthSettings
{
    Task<string> GetClientId();

    Task<string> GetTenantId();
}
