/*
 * Plain settings bag holding an application's tenant, client id and secret, plus a username and a
 * token cache string.
 */
namespace OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365;

public class Microsoft365AuthConfigModel
{
    //Application
    public string TenantId { get; set; }
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }

    //User cache
    public string Username { get; set; }
    public string TokenCache { get; set; }
}
