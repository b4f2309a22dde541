namespace OMS.Models.Shared.User;

/// <summary>
/// Sets the user another user administers; a null AdminForUserId clears it.
/// </summary>
public class UpdateAdminForUserModel
{
    public long? UserId { get; set; }
    public long? AdminForUserId { get; set; }
}
