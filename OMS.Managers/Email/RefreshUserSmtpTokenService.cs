/*
 * Forwards SMTP token refreshes to UserService as RefreshUserSmtpToken requests. A refresh starts
 * either from a Google auth response or from an already serialized token, and always carries the
 * previous serialized token.
 */
using System.Threading.Tasks;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Providers.Smtp;
using OMS.Shared.Common.Providers.Smtp.Authorization.Google;

namespace OMS.Managers.Email;

public class RefreshUserSmtpTokenService : IRefreshUserSmtpTokenService
{
    private readonly UserService _userService;

    public RefreshUserSmtpTokenService(UserService userService)
    {
        _userService = userService;
    }

    /// <summary>
    /// Sets only AuthorizationToken, leaving SerializedAuthorizationToken unset.
    /// </summary>
    public Task<bool> RefreshUserSmtpToken(GoogleAuthResponseModel model, string userEmail, string previousToken)
    {
        return _userService.RefreshUserSmtpToken(new RefreshUserSmtpToken
            { AuthorizationToken = model, UserEmail = userEmail, PreviousSerializedAuthorizationToken = previousToken });
    }

    /// <summary>
    /// Sets only SerializedAuthorizationToken, leaving AuthorizationToken unset.
    /// </summary>
    public Task<bool> RefreshUserSmtpSerializedToken(string serializedToken, string userEmail, string previousToken)
    {
        return _userService.RefreshUserSmtpToken(new RefreshUserSmtpToken
        {
            SerializedAuthorizationToken = serializedToken,
            UserEmail = userEmail,
            PreviousSerializedAuthorizationToken = previousToken
        });
    }

    public Task<bool> CleanToken(string userEmail, string failedToken)
    {
        return Task.FromResult(true);
    }
}
