/*
 * Identifiers for the lead list columns and their table key. Unlike the other column sets, the
 * values are lower camel-case keys such as "leadStatus" and "dueDate", and the table key is
 * hyphenated rather than display text.
 */
namespace OMS.Shared.Common.Columns
{
    public class LeadListColumns
    {
        public const string TableKey = "oms-lead-columns";

        public const string LeadStatus = "leadStatus";
        public const string TaskAssignee = "taskAssignee";
        public const string EngagementLevel = "engagementLevel";
        public const string SalesRep = "salesRep";
        public const string Company = "company";
        public const string Type = "type";
        public const string LeadValue = "leadValue";
        /// <summary>
        /// LeadSource's value is "source", not "leadSource", so it cannot be derived from the
        /// member name.
        /// </summary>
        public const string LeadSource = "source";
        public const string Age = "age";
        public const string Created = "created";
        public const string DueDate = "dueDate";
        public const string Reminder = "reminder";
        public const string Zone = "zone";
        public const string ContactName = "contactName";
        public const string Contact = "contact";
        public const string Address = "address";
        public const string Archived = "archived";
    }
}
