using System;

namespace OMS.Models.Shared.UserTaskSavedView
{
    public class SaveUserTaskViewDto
    {
        /// <summary>
        /// Null Id means a new view; ParentId null places it at the top level.
        /// </summary>
        public Guid? Id { get; set; }

        public Guid? ParentId { get; set; }

        public bool IsContainer { get; set; }

        public string Name { get; set; }

        public string Color { get; set; }

        public bool IsDefault { get; set; }

        public string FilterJson { get; set; }

        public string ColumnsJson { get; set; }

        public string SortJson { get; set; }

        public string GroupByMode { get; set; }

        public string PdfColumnsJson { get; set; }

        /// <summary>
        /// Name of the MUI Fluent UI icon to display for this view.
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Optional description shown as a thin gray label under the view name in the sidebar.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Nullable here, while the list item uses a plain bool, so an unset value must be resolved
        /// before it is stored.
        /// </summary>
        public bool? InheritParentFilter { get; set; }
    }
}
