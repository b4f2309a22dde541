/*
 * One line of an entity that needs attention: the entity id and type, its line number, item name
 * and description, reason, memo, date and user name.
 */
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.DocumentTag
{
    public class DocumentItemAttentionLineModel
    {
        public long EntityId { get; set; }
        public BusinessObjectType EntityType { get; set; }
        public int AttentionNeededLineNumber { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public string ReasonText { get; set; }
        public string Memo { get; set; }
        public DateTime? Date { get; set; }
        public string UserName { get; set; }
    }
}
