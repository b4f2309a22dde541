/*
 * A list row for a simple work order job, with task quantities and counts, its assignees and its
 * due date. The assignees arrive as one semicolon-separated string that is not serialized.
 * MapUsers turns that string into the Users list, and Users stays null until MapUsers is called.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.WorkOrder.Simple;

namespace OMS.Models.Shared.WorkOrder.Simple;

public class SimpleWorkOrderJobListDto : NameDto
{
    public string Number { get; set; }
    public SimpleWorkOrderStatus Status { get; set; }
    public decimal TaskQty { get; set; }
    public decimal CompletedTaskQty { get; set; }
    public int InProcessTaskCount { get; set; }
    public int CompletedTaskCount { get; set; }
    /// <summary>
    /// Имена исполнителей через ";"
    /// </summary>
    [JsonIgnore]
    public string UsersStr { get; set; }
    public IList<NameDto> Users { get; set; }
    public DateTime? DueDate { get; set; }
    /// <summary>
    /// This is a lifted comparison: with no DueDate it gives false. Only a DueDate before midnight
    /// of today's local date counts as overdue, so a job due at any time today is not overdue.
    /// </summary>
    public bool Overdue => DueDate < DateTime.Today;


    /// <summary>
    /// Rebuilds Users from UsersStr. It first resets the list, then leaves it empty when UsersStr
    /// is null or empty. Otherwise it splits on ';' and adds each name not already in the list,
    /// compared case-insensitively. For example, "Ann;ann;Bob" gives Ann and Bob. Names are not
    /// trimmed, so "Ann; Bob" yields " Bob" with its leading space.
    /// </summary>
    public void MapUsers()
    {
        Users = new List<NameDto>();

        if (string.IsNullOrEmpty(UsersStr)) return;

        var users = UsersStr.Split(';');

        foreach (var userName in users)
            if (Users.FirstOrDefault(x => x.Name.Equals(userName, StringComparison.OrdinalIgnoreCase)) is null)
                Users.Add(new NameDto { Name = userName });
    }
}
