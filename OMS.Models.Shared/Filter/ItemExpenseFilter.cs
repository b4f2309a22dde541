using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Enums;

namespace OMS.Models.Shared.Filter
{
    /// <summary>
    /// Expense template criteria that extend the name search with item ids and a description.
    /// </summary>
    public class ItemExpenseFilter : NameFilter
    {
        public IList<long> ItemIds { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Change this mode to extend filtering
        /// </summary>
        public ExpenseTemplateSearchMode SearchMode { get; set; }
    }
}
