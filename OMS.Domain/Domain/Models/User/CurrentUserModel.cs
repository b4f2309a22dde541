using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace OMS.Domain.Models.User;

/// <summary>
/// Current logged in user model
/// </summary>
public class CurrentUserModel : IdModel, INotifyPropertyChanged
{
    /// <summary>
    /// ToString returns FullName for display.
    /// </summary>
    public string FullName { get; set; }

    /// <summary>
    /// The warehouses the user works in.
    /// </summary>
    public IList<long?> Warehouses { get; set; } = new List<long?>();

    public UserType UserType { get; set; }

    public string Email { get; set; }

    public string Phone { get; set; }

    /// <summary>
    /// The user's own set-up (country, language, menu side).
    /// </summary>
    public OMS.Models.Shared.Settings.UserSettingsDto Settings { get; set; }

    /// <summary>
    /// Automatic user logout after interval of common application inactivity 
    /// </summary>
    public int? AutoLogoutInterval { get; set; }

    /// <summary>
    /// True if user is super admin (have access to company managing)
    /// </summary>
    public bool IsSuperAdmin { get; set; }

    private IList<UserRoles> _roles;
    /// <summary>
    /// The only property that raises PropertyChanged; the others do not notify bound views.
    /// </summary>
    public IList<UserRoles> Roles
    {
        get => _roles;
        set => SetField(ref _roles, value);
    }
    /// <summary>
    /// If user is restricted to do some action, do action disabled instead of action hidden
    /// </summary>
    public bool DisableIfRestricted { get; set; }

    public long? WarehouseId { get; set; }

    public ThemeColorMode ThemeColorMode { get; set; }

    public bool IsLockedUser { get; set; }

    /// <summary>
    /// The user has the default application rules (the default conflict settings of new purchase
    /// order lines) turned on.
    /// </summary>
    public bool IsApplicationRuleUsed { get; set; }

    public override string ToString()
    {
        return FullName;
    }

    #region INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name when no name is passed.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Skips the assignment and the event when the value is equal under the default comparer. For a
    /// list this means the same reference, so changing the list's contents raises nothing.
    /// </summary>
    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }

    #endregion
}

/// <summary>
/// Represents user counters which sets in legacy orders
/// </summary>
public class UserCountersModel
{
    /// <summary>
    /// Plain counter holder with no notification.
    /// </summary>
    public long InternalCount { get; set; }
    public long CustomersCount { get; set; }
    public long VendorsCount { get; set; }
}
