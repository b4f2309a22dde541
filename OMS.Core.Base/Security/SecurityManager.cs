using OMS.Models.Shared.Site;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Weak;
using OMS.Utils.Helpers;

namespace OMS.Core.Base.Security;

/// <summary>
/// Holds session state for the signed-in user; the hardware id is fixed for the manager's lifetime.
/// </summary>
public class SecurityManager
{

 #region Private members

    /// <summary>
    /// Store current user data
    /// </summary>
    private CurrentUserModel _currentUser;

    /// <summary>
    /// Settings of the signed-in user, read on first use after each sign-in
    /// </summary>
    private CurrentUserSettingsModel _currentUserSettings;

    #endregion

    #region Constuctor

    public SecurityManager()
    {
        HardwareId = HardwareInfoHelper.GenerateHardwareId();
    }

    #endregion

    #region Events

    public readonly FastSmartWeakEvent<EventHandler<EventArgs>> LoggedInfoChanged = new FastSmartWeakEvent<EventHandler<EventArgs>>();

    /// <summary>
    /// Event raised when User logged out from app
    /// </summary>
    public readonly FastSmartWeakEvent<EventHandler<EventArgs>> UserLogout = new FastSmartWeakEvent<EventHandler<EventArgs>>();

    #endregion

    /// <summary>
    /// The access strategy of a security member. This version grants access by roles and keeps no
    /// data restrictions, so every member is unrestricted (level 0).
    /// </summary>
    public AccessStrategy GetAccessStrategy(string member)
    {
        return new AccessStrategy { Name = member, RestrictionLevel = 0 };
    }

    /// <summary>
    /// The restriction of the given level.
    /// </summary>
    public DataRestriction GetRestriction(int level)
    {
        return new DataRestriction(level);
    }

    #region Properties

    /// <summary>
    /// Current User
    /// </summary>
    public CurrentUserModel CurrentUser
    {
        get { return _currentUser; }
        // Every assignment raises LoggedInfoChanged, including setting null on logout.
        set
        {
            _currentUser = value;
            // Another user (or none) has its own settings, read again on next use.
            _currentUserSettings = null;
            RaiseLoggedInfoChanged();
        }
    }

    /// <summary>
    /// Settings of the signed-in user, kept between sessions in the user's isolated storage file
    /// "current_user_settings_{user id}"; a missing or empty file gives the defaults.
    /// </summary>
    public CurrentUserSettingsModel CurrentUserSettings => _currentUserSettings ??= LoadCurrentUserSettings();
    
    /// <summary>
    /// Current Sales Rep
    /// </summary>
    public SalesRepresentativeDto CurrentSalesRep { get; set; }

    /// <summary>
    /// The id of the signed-in user; null when nobody is signed in.
    /// </summary>
    public long? GetUserId() => CurrentUser?.Id;

    /// <summary>
    /// True when the signed-in user holds the permission (role).
    /// </summary>
    public bool CanUsePermission(OMS.Shared.Common.Enums.UserRoles permission) => CurrentUser?.Roles?.Contains(permission) == true;

    /// <summary>
    /// The signed-in user's id; null while nobody is signed in.
    /// </summary>
    public long? CurrentUserId => CurrentUser?.Id;

    /// <summary>
    /// The store the signed-in user works in.
    /// </summary>
    public long? CurrentWarehouseId => CurrentUser?.WarehouseId;

    /// <summary>
    /// Whether the signed-in user holds every one of the given roles; a super admin holds all.
    /// </summary>
    public bool HasPermissions(params OMS.Shared.Common.Enums.UserRoles[] roles) =>
        CurrentUser != null && (CurrentUser.IsSuperAdmin || roles.All(role => CurrentUser.Roles.Contains(role)));

    /// <summary>
    /// The stores assigned to the signed-in user: the user's own store, when one is set.
    /// </summary>
    public IList<long> AssignedWarehouseIds => CurrentUser?.WarehouseId is long warehouseId ? new List<long> { warehouseId } : new List<long>();

    /// <summary>
    /// The printers of the session's print events, null until they are set.
    /// </summary>
    public List<OMS.Models.Shared.PrintActionDto> PrintActions { get; private set; }

    /// <summary>
    /// Sets the printers of the session's print events.
    /// </summary>
    public void SetPrintActions(List<OMS.Models.Shared.PrintActionDto> printActions)
    {
        PrintActions = printActions;
    }

    /// <summary>
    /// Get current user token
    /// </summary>
    public string Token { get; private set; }

    /// <summary>
    /// Hardware ID
    /// </summary>
    public string HardwareId { get; }

    /// <summary>
    /// Get Utc hour offset
    /// </summary>
    public int UtcHourOffSet => TimeZoneHelper.UtcOffset;

    #endregion

    #region Public methods

    /// <summary>
    /// Set user credentials after login or relogin
    /// </summary>
    /// <param name="token"> User token </param>
    public void SetCredentials(string token)
    {
        Token = token;
    }

    /// <summary>
    /// Logout
    /// </summary>
    public bool Logout()
    {
        // With no user there is nothing to announce, so only the token is cleared and no logout
        // event fires.
        if (CurrentUser == null)
        {
            Token = string.Empty;
            return true;
        }

        // A locked user keeps both user and token; the call still reports true.
        if (CurrentUser?.IsLockedUser ?? false)
        {
            return true;
        }

        // Raised before clearing, so handlers can still read CurrentUser and Token.
        OnUserLogout();
        CurrentUser = null;
        Token = string.Empty;
        return true;
    }

    /// <summary>
    /// Writes the signed-in user's settings to the file they are read from.
    /// </summary>
    public async Task SaveCurrentUserSettings()
    {
        var json = JsonConvert.SerializeObject(CurrentUserSettings);
        using var storage = IsolatedStorageFile.GetUserStoreForAssembly();
        await using var stream = new IsolatedStorageFileStream(CurrentUserSettingsFileName, FileMode.Create, storage);
        await using var writer = new StreamWriter(stream);
        await writer.WriteAsync(json);
    }

    #endregion

    #region Public helpers

    /// <summary>
    /// Throws if no user is signed in, and if model.Type has no value.
    /// </summary>
    public void UpdateLoggedInfo(UserModel model)
    {
        // If model is the current user
        if (model.Id != CurrentUser.Id)
        {
            // Edits to other users must not touch the signed-in profile or raise the event.
            return;
        }

        CurrentUser.UserType = model.Type.Value;
        CurrentUser.FullName = model.Name;
        CurrentUser.Email = model.Email;
        CurrentUser.AutoLogoutInterval = model.AutoLogoutInterval;

        RaiseLoggedInfoChanged();
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Raise user logout event
    /// </summary>
    public void OnUserLogout()
    {
        UserLogout.Raise(this, EventArgs.Empty);
    }

    protected void RaiseLoggedInfoChanged()
    {
        LoggedInfoChanged.Raise(this, EventArgs.Empty);
    }

    private string CurrentUserSettingsFileName => $"current_user_settings_{CurrentUser?.Id}";

    private CurrentUserSettingsModel LoadCurrentUserSettings()
    {
        using var storage = IsolatedStorageFile.GetUserStoreForAssembly();
        using var stream = new IsolatedStorageFileStream(CurrentUserSettingsFileName, FileMode.OpenOrCreate, storage);
        using var reader = new StreamReader(stream);
        var settings = JsonConvert.DeserializeObject<CurrentUserSettingsModel>(reader.ReadToEnd()) ?? new CurrentUserSettingsModel();
        settings.DashboardSelectedSalesReps ??= new System.Collections.Generic.List<long>();
        return settings;
    }

    #endregion


    #region Sites

    /// <summary>
    /// The site of the signed-in user: the warehouse the user works in. The client keeps only that
    /// warehouse's id, so the site's name and address stay empty.
    /// </summary>
    public Task<SiteDto> GetCurrentSiteDto()
    {
        return Task.FromResult(new SiteDto { SiteId = CurrentUser?.WarehouseId });
    }

    /// <summary>
    /// The site with the given id, known here by its id alone; null for no id.
    /// </summary>
    public Task<SiteDto> GetSiteDtoById(long? siteId)
    {
        return Task.FromResult(siteId.HasValue ? new SiteDto { SiteId = siteId } : null);
    }

    #endregion
}
