/*
 * Email model part that holds a user name and that user's email address.
 */
namespace OMS.Shared.Common.Models.Emails;

public interface IEmailOrderWithUser
{
    string UserName { get; set; }

    string UserEmail { get; set; }
}
