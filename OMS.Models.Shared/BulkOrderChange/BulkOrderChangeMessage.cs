/*
 * Message naming a user by id and name, a bulk order change tab, and an In flag.
 */
using OMS.Models.Shared.Enums.BulkOrderChange;

namespace OMS.Models.Shared.BulkOrderChange;

public class BulkOrderChangeMessage
{
    public long UserId { get; set; }

    public string UserName { get; set; }

    public BulkOrderChangeTab Tab { get; set; }

    public bool In { get; set; }
}
