/*
 * A task type's id and name together with a count.
 */
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.UserTask;

public class AvailableTaskTypeModel : NameDto
{
    public int Count { get; set; }
}
