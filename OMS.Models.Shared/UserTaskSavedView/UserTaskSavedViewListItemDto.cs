using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.UserTaskSavedView
{
    /// <summary>
    /// Lightweight list item projection for saved views without raw filter/column payloads.
    /// </summary>
    public class UserTaskSavedViewListItemDto
    {
        /// <summary>
        /// Both ParentId and IsContainer together describe the folder tree of views.
        /// </summary>
        public Guid Id { get; set; }
        public Guid? ParentId { get; set; }
        public bool IsContainer { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public int SortOrder { get; set; }
        public bool IsDefault { get; set; }
        public bool IsLocked { get; set; }
        public DateTime? SnapshotDate { get; set; }
        /// <summary>
        /// Name of the MUI Fluent UI icon to display for this view.
        /// </summary>
        public string Icon { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Always true or false here, unlike the nullable flag on save.
        /// </summary>
        public bool InheritParentFilter { get; set; }

        // Company fields
        public bool IsCompanyView { get; set; }
        /// <summary>
        /// Null when the view has no company level.
        /// </summary>
        public CrmCompanyStandardLevel? Level { get; set; }
    }
}
