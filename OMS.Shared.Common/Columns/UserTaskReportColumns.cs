/*
 * Column ids for the user task report, a default selection of ids and a map from each id to its
 * header text. Unlike the other sets, the ids have no spaces and Headers supplies the display
 * text. For example, Name shows as "Task" and CreateDate as "Created".
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Shared.Common.Columns
{
    public static class UserTaskReportColumns
    {
        public const string Name = "Name";
        public const string Description = "Description";
        public const string Status = "Status";
        public const string AssignedTo = "AssignedTo";
        public const string DueDate = "DueDate";
        public const string Document = "Document";
        public const string CustomerVendor = "CustomerVendor";
        public const string CreatedBy = "CreatedBy";
        public const string CreateDate = "CreateDate";

        /// <summary>
        /// Six of the nine ids, in this order; Description, CreatedBy and CreateDate are left out.
        /// readonly fixes the field, not the array's elements.
        /// </summary>
        public static readonly string[] Default =
        {
        Name, Status, AssignedTo, DueDate, Document, CustomerVendor
        };

        /// <summary>
        /// Every id has exactly one entry. A repeated key would make the initializer's Add throw
        /// during type initialization, and indexing with an id not listed throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> Headers =
            new Dictionary<string, string>
            {
                { UserTaskReportColumns.Name,   "Task" },
                { Description,    "Description" },
                { Status,         "Status" },
                { AssignedTo,     "Assigned To" },
                { DueDate,        "Due Date" },
                { Document,       "Document" },
                { CustomerVendor, "Customer / Vendor" },
                { CreatedBy,      "Created By" },
                { CreateDate,     "Created" },
            };
    }
}
