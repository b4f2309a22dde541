/*
 * Describes a document with its read-only Id and Number, counts of open and completed user tasks,
 * and the list of open tasks.
 */
using OMS.Domain.Models.UserTask;
using System.Collections.Generic;

namespace OMS.Domain.Models.DocumentTags
{
    public interface IDocumentUserTasksModel
    {
        long? Id { get; }

        string Number { get; }

        int OpenUserTasksCount { get; set; }

        int CompletedUserTasksCount { get; set; }

        IList<UserTaskListItemModel> OpenUserTasks { get; set; }
    }
}
