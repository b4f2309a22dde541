/*
 * Pairs a user's email with a Google authorization token, both as an object and in serialized
 * form, along with the previously serialized token.
 */
using OMS.Shared.Common.Providers.Smtp.Authorization.Google;

namespace OMS.Shared.Common.Providers.Smtp;

public class RefreshUserSmtpToken
{
    public string? UserEmail { get; set; }
    public GoogleAuthResponseModel? AuthorizationToken { get; set; }
    public string? SerializedAuthorizationToken { get; set; }
    public string? PreviousSerializedAuthorizationToken { get; set; }
}
