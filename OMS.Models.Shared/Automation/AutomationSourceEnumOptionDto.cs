/*
 * One enum choice: its integer value, display label and sort position.
 */
namespace OMS.Models.Shared.Automation
{
    public class AutomationSourceEnumOptionDto
    {
        public int Value { get; set; }

        public string Label { get; set; }

        public int SortOrder { get; set; }
    }
}
