using System.Collections.Generic;
using OMS.Models.Shared.Dictionaries.Reason;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.DocumentTags
{
    /// <summary>
    /// What the item attention-needed dialog works on: the document and its line, the line's item,
    /// the reasons the line already has and whether reasons are added or removed.
    /// </summary>
    public class ItemAttentionNeededContext
    {
        public ItemAttentionNeededContext(long documentId, long lineId, BusinessObjectType documentType, long itemId,
            IList<long?> selectedReasonIds, IList<ReasonLookupDto> existingReasons, string itemCode, string itemName,
            ItemAttentionDialogScope scope, ItemAttentionDialogMode mode = ItemAttentionDialogMode.Add)
        {
            DocumentId = documentId;
            LineId = lineId;
            DocumentType = documentType;
            ItemId = itemId;
            SelectedReasonIds = selectedReasonIds ?? new List<long?>();
            ExistingReasons = existingReasons ?? new List<ReasonLookupDto>();
            ItemCode = itemCode;
            ItemName = itemName;
            Scope = scope;
            Mode = mode;
        }

        public long DocumentId { get; }

        public long LineId { get; }

        /// <summary>
        /// The document type the reasons are kept for (the reasons offered are that type's).
        /// </summary>
        public BusinessObjectType DocumentType { get; }

        public long ItemId { get; }

        public IList<long?> SelectedReasonIds { get; }

        public IList<ReasonLookupDto> ExistingReasons { get; }

        public string ItemCode { get; }

        public string ItemName { get; }

        public ItemAttentionDialogScope Scope { get; }

        public ItemAttentionDialogMode Mode { get; }
    }

    /// <summary>
    /// Whether the reasons go on one line of the document or on the document itself.
    /// </summary>
    public enum ItemAttentionDialogScope
    {
        LineItem = 0,
        Document = 1,
    }

    /// <summary>
    /// Whether the dialog adds reasons (with a note) or removes some of those already there.
    /// </summary>
    public enum ItemAttentionDialogMode
    {
        Add = 0,
        Remove = 1,
    }
}
