/*
 * Exercises SecurityManager's permission check over the current user's roles. It also checks the
 * per-user settings, which are saved by one manager and read back by a new manager for the same
 * user id.
 */
using OMS.Core.Base.Security;
using OMS.Domain.Models.User;
using OMS.Shared.Common.Enums;
using Xunit;

namespace OMS.Tests.Managers;

/// <summary>
/// The signed-in user's permissions and settings as the screens read them from SecurityManager.
/// </summary>
public class SecurityManagerTests
{
    [Fact]
    public void Permissions_need_every_role_asked_for_unless_the_user_is_a_super_admin()
    {
        var manager = new SecurityManager
        {
            CurrentUser = new CurrentUserModel { Id = 1, Roles = new List<UserRoles> { UserRoles.ItemForGroup } }
        };

        Assert.True(manager.HasPermissions(UserRoles.ItemForGroup));
        // Every role passed must be held, so one missing role fails. Setting IsSuperAdmin
        // overrides that, and having no current user fails.
        Assert.False(manager.HasPermissions(UserRoles.ItemForGroup, UserRoles.CanViewInventoryLocations));

        manager.CurrentUser.IsSuperAdmin = true;
        Assert.True(manager.HasPermissions(UserRoles.ItemForGroup, UserRoles.CanViewInventoryLocations));

        manager.CurrentUser = null;
        Assert.False(manager.HasPermissions(UserRoles.ItemForGroup));
    }

    [Fact]
    public async Task Dashboard_sales_rep_choice_is_kept_for_its_user_between_sign_ins()
    {
        // Ticks gives a user id unlikely to match settings saved by an earlier run, since saved
        // settings outlive this manager.
        var userId = DateTime.UtcNow.Ticks;
        var first = new SecurityManager { CurrentUser = new CurrentUserModel { Id = userId } };
        first.CurrentUserSettings.DashboardSelectedSalesReps = new List<long> { 5, 8 };
        await first.SaveCurrentUserSettings();

        var next = new SecurityManager { CurrentUser = new CurrentUserModel { Id = userId } };
        Assert.Equal(new long[] { 5, 8 }, next.CurrentUserSettings.DashboardSelectedSalesReps);

        // Switching CurrentUser to another id switches CurrentUserSettings to that user's, which
        // are empty.
        next.CurrentUser = new CurrentUserModel { Id = userId + 1 };
        Assert.Empty(next.CurrentUserSettings.DashboardSelectedSalesReps);
    }
}
