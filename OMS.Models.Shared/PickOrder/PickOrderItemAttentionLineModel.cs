/*
 * Display row for one item's flagged issue, with a line number, item text, reason text, memo, user
 * and an optional date.
 */
using System;

namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderItemAttentionLineModel
    {
        public int AttentionNeededLineNumber { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public string ReasonText { get; set; }
        public string Memo { get; set; }
        public string UserName { get; set; }
        public DateTime? Date { get; set; }
    }
}
