/*
 * Describes one ticket on a work order receipt, with its assignee, its status text, a
 * remaining-time message and the tasks nested under it in Tasks. IsExpanded is a plain flag for
 * the layout to read, and nothing here sets it.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Workorder
{
    [HighlightedClass]
    public class WorkorderReceiptDataSourceItemRow
    {
        [HighlightedMember]
        public long? Id { get; set; }

        [HighlightedMember]
        public string Name { get; set; }

        [HighlightedMember]
        public string Description { get; set; }

        [HighlightedMember]
        public string AssignedUserName { get; set; }

        [HighlightedMember]
        public string Status { get; set; }

        [HighlightedMember]
        public string LeftTimeMessage { get; set; }

        [HighlightedMember]
        public WorkorderReceiptDataSourceTaskRow[] Tasks { get; set; }

        [HighlightedMember]
        public bool IsExpanded { get; set; }
    }
}
