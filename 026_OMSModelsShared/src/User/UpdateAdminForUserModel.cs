namespace OMS.Models.Shared.User;

/// <summary>
/// Sets the user another user administers; a null AdminForUserId clears it. Read by the code, not
/// declared in the first commit.
/// </summary>
public class UpdateAdminForUserModel
{
    public long? UserId { get; set; }
    public long? AdminForUserId { get; set; }
}
