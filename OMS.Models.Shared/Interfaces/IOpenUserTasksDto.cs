/*
 * Open user tasks as a settable count plus a list of name records; the count is a separate
 * property and is not derived from the list.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
namespace OMS.Models.Shared.Interfaces;

public interface IOpenUserTasksDto
{
    public int OpenUserTasksCount { get; set; }

    public IList<NameDto> OpenUserTasks { get; set; }
}
