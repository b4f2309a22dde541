/*
 * Wraps the server's authentication endpoints for the client app and adds an offline login path
 * that reads users from a local repository. Each login builds a request model whose VersionType
 * comes from the configured application mode, posts it through the HTTP client and returns the
 * server's result. The offline manager's IsOffline flag is the state that ties the methods
 * together: successful online or external logins clear it, an offline login sets it, and
 * CheckLogin later reads it to choose a local lookup or a server call. Most methods turn
 * unexpected exceptions into a null result, while the login methods let RequestException reach the
 * caller.
 */
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Remote.Services.Interfaces;
using OMS.Domain;
using OMS.Domain.Enums;
using OMS.Domain.Models.User;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Models.Shared.Auth;
using OMS.Models.Shared.Auth.TwoFactorAuth;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.User;
using OMS.Utils;
using OMS.Utils.Exceptions;
using System;
using System.Threading.Tasks;

namespace OMS.Remote.Services;

public class AuthService
{
    #region Members

    private readonly SecurityManager _securityManager;
    private readonly HttpApiClient _httpClient;
    private readonly IAppConfig _appConfig;
    /// <summary>
    /// Holds the IsOffline flag, which this service writes on login and reads in CheckLogin.
    /// </summary>
    private readonly IOfflineManager _offlineManager;

    /// <summary>
    /// Supplies the local user repository used when logging in or checking credentials without the
    /// server.
    /// </summary>
    private readonly IRepositoryFactory _repositoryFactory;

    #endregion

    #region Constructors

    public AuthService(
        SecurityManager securityManager,
        HttpApiClient httpClient,
        IAppConfig appConfig,
        IOfflineManager offlineManager,
        IRepositoryFactory repositoryFactory
    )
    {
        _securityManager = securityManager;

        _httpClient = httpClient;
        // Sets "auth" as the root segment on the injected client; action names such as "Login"
        // passed below are given relative to it.
        _httpClient.SetRootSegments("auth");

        _appConfig = appConfig;
        _offlineManager = offlineManager;
        _repositoryFactory = repositoryFactory;
    }

    #endregion

    public async Task<OAuthLoginSettingsModel> GetOAuthLoginSettings()
    {
        // Unlike most calls here, errors are not caught, so they reach the caller.
        return await _httpClient.Get<OAuthLoginSettingsModel>("OAuthLoginSettings");
    }

    public async Task<AuthResultModel<CurrentUserModel>> LoginByGoogle(string idToken)
    {
        return await LoginByExternalIdentity("GoogleLogin", idToken);
    }

    public async Task<AuthResultModel<CurrentUserModel>> LoginByMicrosoft(string idToken)
    {
        return await LoginByExternalIdentity("MicrosoftLogin", idToken);
    }

    /// <summary>
    /// Shared by the Google and Microsoft logins, which differ only in the action name. An app mode
    /// of Default sends VersionType.Client; any other mode sends ClientPointOfSale.
    /// </summary>
    private async Task<AuthResultModel<CurrentUserModel>> LoginByExternalIdentity(string action, string idToken)
    {
        try
        {
            var result = await _httpClient.Post<OAuthLoginModel, AuthResultModel<CurrentUserModel>>(action,
                new OAuthLoginModel
                {
                    IdToken = idToken,
                    VersionType = _appConfig.AppMode == ApplicationMode.Default
                        ? VersionType.Client
                        : VersionType.ClientPointOfSale
                });

            // Reached only after the post returns, so a failed request leaves the offline flag as
            // it was.
            _offlineManager.IsOffline = false;
            return result;
        }
        catch (RequestException)
        {
            // RequestException is rethrown unchanged so callers see request failures, while any
            // other exception is turned into a null result below.
            throw;
        }
        catch (Exception e)
        {
            return null;
        }
    }

    /// <summary>
    /// Posts a key instead of credentials. Unlike Login, it never changes the offline flag and
    /// turns every exception, RequestException included, into null. Two-factor auth is skipped
    /// unless the caller passes false.
    /// </summary>
    public async Task<AuthResultModel<CurrentUserModel>> QuickLogin(Guid key, bool skipTwoFactorAuth = true)
    {
        try
        {
            return await _httpClient.Post<QuickLoginModel, AuthResultModel<CurrentUserModel>>("QuickLogin",
                new QuickLoginModel()
                {
                    Key = key,
                    VersionType = _appConfig.AppMode == ApplicationMode.Default
                        ? VersionType.Client
                        : VersionType.ClientPointOfSale,
                    SkipTwoFactorAuth = skipTwoFactorAuth
                });
        }
        catch (Exception e)
        {
            return null;
        }
    }

    public async Task<AuthResultModel<CurrentUserModel>> Login(string login, string password, bool loginOffline = false, bool skipTwoFactorAuth = true)
    {
        try
        {
            // Offline path: the user is looked up by email in the local repository and no request
            // is sent. The flag is set so that later calls such as CheckLogin stay local.
            if (loginOffline)
            {
                // The repository wrapper is disposed when this block ends, after the result has
                // been built from the entity.
                using (var result = _repositoryFactory.CreateInstance<IUserRepository>())
                {
                    var entity = await result.Instance.SearchByEmail(login);
                    var filter = entity.JsonObject();

                    _offlineManager.IsOffline = true;

                    // Only id, name, email, auto-logout interval, warehouse and roles are filled,
                    // with FullName taken from the stored UserName; no other result members are
                    // set.
                    return new AuthResultModel<CurrentUserModel>()
                    {
                        User = new CurrentUserModel()
                        {
                            Id = filter.Id,
                            FullName = filter.UserName,
                            Email = filter.Email,
                            AutoLogoutInterval = filter.AutoLogoutInterval,
                            WarehouseId = filter.WarehouseId,
                            Roles = filter.Roles
                        }
                    };
                }
            }

            var form = new LoginModel()
            {
                Email = login,
                Password = password,
                VersionType = _appConfig.AppMode == ApplicationMode.Default
                    ? VersionType.Client
                    : VersionType.ClientPointOfSale,
                SkipTwoFactorAuth = skipTwoFactorAuth
            };

            var result1 =
                await _httpClient.Post<LoginModel, AuthResultModel<CurrentUserModel>>("Login", form);
            // Cleared only after a successful post, so an online login ends any earlier offline
            // mode.
            _offlineManager.IsOffline = false;
            return result1;
        }
        catch (RequestException)
        {
            throw;
        }
        catch (Exception e)
        {
            return null;
        }
    }

    /// <summary>
    /// Checks credentials without logging in. The path depends on the offline flag left by the last
    /// login: when offline, the user is found by email locally; otherwise the credentials are
    /// posted to CheckLogin. Any exception, RequestException included, yields null.
    /// </summary>
    public async Task<CurrentUserDto> CheckLogin(string login, string password)
    {
        try
        {
            if (_offlineManager.IsOffline)
            {
                using (var result = _repositoryFactory.CreateInstance<IUserRepository>())
                {
                    var entity = await result.Instance.SearchByEmail(login);
                    var filter = entity.JsonObject();
                    return new CurrentUserDto()
                    {
                        Id = filter.Id,
                        FullName = filter.UserName,
                        Email = filter.Email,
                        AutoLogoutInterval = filter.AutoLogoutInterval,
                        WarehouseId = filter.WarehouseId,
                        Roles = filter.Roles
                    };
                }
            }

            // Unlike Login, this form sets no SkipTwoFactorAuth value.
            var form = new LoginModel()
            {
                Email = login,
                Password = password,
                VersionType = _appConfig.AppMode == ApplicationMode.Default
                    ? VersionType.Client
                    : VersionType.ClientPointOfSale
            };

            var result1 = await _httpClient.Post<LoginModel, CurrentUserDto>("CheckLogin", form, true);

            return result1;
        }
        catch (Exception e)
        {
            return null;
        }
    }

    /// <summary>
    /// Asks the server to send a two-factor code to the user by the chosen method; exceptions are
    /// not caught here.
    /// </summary>
    public async Task<bool> SendCode(long userId, TwoFactorSecurityMethod method)
    {
        var result = await _httpClient.Post<SendTwoFactorAuthCodeModel, bool>("SendCode",
            new SendTwoFactorAuthCodeModel
            {
                UserId = userId,
                Method = method
            });

        return result;
    }

    /// <summary>
    /// Submits the code the user entered and returns the user the server sends back; exceptions
    /// propagate.
    /// </summary>
    public async Task<CurrentUserModel> CheckCode(long userId, string code)
    {
        var result = await _httpClient.Post<CheckTwoFactorAuthCodeModel, CurrentUserModel>(
            "CheckCode",
            new CheckTwoFactorAuthCodeModel
            {
                UserId = userId,
                Code = code
            });

        return result;
    }

    /// <summary>
    /// Returns null instead of throwing when the request fails for any reason.
    /// </summary>
    public async Task<CurrentUserModel> GetCurrentUser()
    {
        try
        {
            return await _httpClient.Get<CurrentUserModel>("GetCurrent");
        }
        catch (Exception e)
        {
            return null;
        }
    }

    public async Task<CheckUserRoleResultDto?> CheckUserRole(UserRoles userRole)
    {
        try
        {
            // The role is wrapped in an anonymous object that is passed as the request parameters.
            return await _httpClient.Get<object, CheckUserRoleResultDto>("CheckUserRole", new { userRole });
        }
        catch (Exception e)
        {
            return null;
        }
    }

    /// <summary>
    /// Completes at once with the security manager's Logout result; no server request is made here.
    /// </summary>
    public Task<bool> LogOut()
    {
        return Task.FromResult(_securityManager.Logout());
    }

    public async Task<CreateHandoffCodeResultModel> CreateHandoffCodeAsync()
    {
        try
        {
            // Posted with no body model; any exception yields null.
            return await _httpClient.Post<object, CreateHandoffCodeResultModel>("CreateHandoffCode", null);
        }
        catch (Exception e)
        {
            return null;
        }
    }
}
