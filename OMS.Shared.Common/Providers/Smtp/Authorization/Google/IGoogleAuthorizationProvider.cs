/*
 * Defines Google mail authorization: authorizing a user, refreshing a user's token, and loading or
 * reading the serialized user data.
 */
using System.Threading.Tasks;
using OMS.Shared.Common.Providers.Smtp.Authorization.Google.Results;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Google;

public interface IGoogleAuthorizationProvider
{
    /// <summary>
    /// The email is optional and defaults to null.
    /// </summary>
    Task<GoogleAuthResponseModel> Authorize(string userEmail = null);

    Task<RefreshGoogleTokenResult> RefreshToken(string userEmail);

	void SetUserData(string userDataSerialized);

	GoogleAuthResponseModel GetUserData();
}
