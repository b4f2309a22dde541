/*
 * A BaseReportFilter that also carries a list of journal entry models.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Journals;

namespace OMS.Models.Shared.Filter.Journals
{
    public class JournalEntryFilter : BaseReportFilter
    {
        public IList<JournalEntryModel> Models { get; set; }
    }
}
