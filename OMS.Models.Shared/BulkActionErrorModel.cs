using System.Collections.Generic;

namespace OMS.Models.Shared
{
    /// <summary>
    /// A bill line a bulk action could not process, and the errors of its fields.
    /// </summary>
    public class BulkActionErrorModel
    {
        public long BillItemId { get; set; }

        public IList<string> FieldErrors { get; set; } = new List<string>();
    }
}
