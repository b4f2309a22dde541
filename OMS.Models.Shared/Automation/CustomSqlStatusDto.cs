/*
 * Availability and read-only verification flags for custom SQL, with a reason string.
 */
namespace OMS.Models.Shared.Automation
{
    public class CustomSqlStatusDto
    {
        public bool Available { get; set; }

        public bool ReadOnlyVerified { get; set; }

        public string Reason { get; set; }
    }
}
