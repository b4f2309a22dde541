/*
 * Save request bundling the task DTO with item ids, a CreateSo flag and an optional incoming-email
 * attachment.
 */
namespace OMS.Models.Shared.UserTask;

public class SaveUserTaskModel
{
    public UserTaskDto UserTaskDto { get; set; }

    public long[] ItemIds { get; set; }

    public bool CreateSo { get; set; }

    public AttachIncomingEmailPayload AttachIncomingEmail { get; set; }
}
