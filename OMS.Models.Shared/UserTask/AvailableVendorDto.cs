/*
 * A named vendor with the count of tasks linked to it.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.UserTask;

public class AvailableVendorDto : NameDto
{
    public int TaskCount { get; set; }
}
