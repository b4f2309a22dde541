/*
 * Defines storing a refreshed Google SMTP token for a user, given as a model or a serialized
 * string, and clearing a token that failed; each call reports success as a bool.
 */
using System.Threading.Tasks;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Google;

public interface IRefreshUserSmtpTokenService
{
	Task<bool> RefreshUserSmtpToken(GoogleAuthResponseModel model, string userEmail, string previousToken);

	Task<bool> RefreshUserSmtpSerializedToken(string serializedToken, string userEmail, string previousToken);

    Task<bool> CleanToken(string userEmail, string failedToken);
}
