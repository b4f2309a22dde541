/*
 * Extends the Google client library's IDataStore so the token store used by its OAuth flow can
 * also be set and read as a GoogleAuthResponseModel.
 */
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Util.Store;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Google;

public interface IGoogleSettingsDataStorage : IDataStore
{
    void SetUserData(GoogleAuthResponseModel userData);

	/// <summary>
	/// Takes the same user data as a serialized string.
	/// </summary>
	void SetUserData(string userDataSerialized);

	GoogleAuthResponseModel GetUserData();

	TokenResponse GetTokenResponse();

    /// <summary>
    /// Stores the token response and returns the resulting user data model.
    /// </summary>
    GoogleAuthResponseModel SetTokenResponse(TokenResponse tokenResponse);
}
