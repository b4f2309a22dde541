/*
 * Shared report option labels, held as constants so every comparison uses one spelling.
 */
namespace OMS.Shared.Common
{
    public class ReportConstants
    {
        public const string DoNotOverride = "Do not Override";
        public const string GroupByCategory = "Group by Category";
    }
}
