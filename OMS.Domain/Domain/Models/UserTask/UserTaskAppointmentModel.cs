/*
 * An Appointment that carries a user task: the task's list-item model plus copies of its fields,
 * such as number, customer name, overdue flag and status text.
 */
using OMS.Models.Shared;
namespace OMS.Domain.Models.UserTask;

public class UserTaskAppointmentModel : Appointment
{
    public UserTaskListItemModel TaskModel { get; set; }
    public decimal? TaskId { get; set; }
    public string TaskName { get; set; }
    public string TaskNumber { get; set; }
    public string TaskDescription { get; set; }
    public string CustomerName { get; set; }
    public bool IsOverdue { get; set; }
    public string TaskStatus { get; set; }
}
