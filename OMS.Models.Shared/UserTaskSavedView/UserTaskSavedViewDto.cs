namespace OMS.Models.Shared.UserTaskSavedView
{
    /// <summary>
    /// Full saved view; adds the raw JSON payloads that the list item leaves out.
    /// </summary>
    public class UserTaskSavedViewDto : UserTaskSavedViewListItemDto
    {
        public string FilterJson { get; set; }
        public string ColumnsJson { get; set; }
        public string SortJson { get; set; }
        public string GroupByMode { get; set; }
        /// <summary>
        /// Kept apart from Columns in the report model, which holds its own list of column keys.
        /// </summary>
        public string PdfColumnsJson { get; set; }

        /// <summary>
        /// JSON array of task Ids (for example [1,2,3]) captured as a snapshot for this view.
        /// </summary>
        public string SnapshotTaskIds { get; set; }
    }
}
