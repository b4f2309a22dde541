using OMS.Shared.Common.Enums;
using System.Threading.Tasks;

namespace OMS.ViewModels.AdminVerification
{
    /// <summary>
    /// Export permission depends only on the roles passed in.
    /// </summary>
    public interface ICheckAdminVerificationManager
    {
        bool CanExport(UserRoles userRoles);

        Task<bool> IsAdmin(UserRoles? userRoles);

        System.Threading.Tasks.Task<bool> RequestVerificationForAdmin();
    }
}
