/*
 * Wraps a list of QbRecordModel entries from the QuickBooks models.
 */
using System.Collections.Generic;
using OMS.Models.Shared.QuickBooks;

namespace OMS.Models.Shared
{
    public class CheckSyncEntitiesByQBIDDto
    {
        public IList<QbRecordModel> EntityQBIds { get; set; }
    }
}
