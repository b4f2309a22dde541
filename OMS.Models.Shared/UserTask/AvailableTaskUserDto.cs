/*
 * A user id and name with the number of tasks tied to that user.
 */
namespace OMS.Models.Shared.UserTask;

public class AvailableTaskUserDto
{
    public long UserId { get; set; }
    public string UserName { get; set; }
    public int TaskCount { get; set; }
}
