#nullable enable
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.ViewModels.UserTask.Models;

/// <summary>
/// Input describing which user task list to show. EntityId stays null when the list is not tied to
/// one entity.
/// </summary>
public class UserTaskListInputModel
{
    /// <summary>
    ///     Entity identifier, for which list of items was requested.
    ///     E.g. Domicile Id or Container Id.
    /// </summary>
    public long? EntityId { get; set; }

    /// <summary>
    ///     Specify a name of a task.
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    ///     Specify a type of a task.
    /// </summary>
    public UserTaskEntityType EntityType { get; set; }

    /// <summary>
    ///     Specify a status of a task.
    /// </summary>
    public UserTaskStatus Status { get; set; }
}
