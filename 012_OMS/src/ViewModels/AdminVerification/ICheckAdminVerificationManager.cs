using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.AdminVerification
{
    /// <summary>
    /// Export permission depends only on the roles passed in.
    /// </summary>
    public interface ICheckAdminVerificationManager
    {
        bool CanExport(UserRoles userRoles);
    }
}
