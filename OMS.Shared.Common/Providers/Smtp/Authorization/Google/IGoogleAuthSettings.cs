/*
 * Supplies the Google OAuth client id and secret, both read asynchronously, and the mail scope to
 * request.
 */
using System.Threading.Tasks;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Google;

public interface IGoogleAuthSettings
{
    Task<string> GetClientId();

    Task<string> GetClientSecret();

    string MailScope { get; }
}
