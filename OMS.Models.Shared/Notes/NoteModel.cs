/*
 * Input for saving a note against an entity, which is identified by EntityId together with
 * EntityType. It carries text, an HTML body, mentioned user ids and a reference type.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Notes
{
    public class NoteModel
    {
        /// <summary>
        /// Nullable, so a model without an id can be told apart from one that carries an existing
        /// id.
        /// </summary>
        public long? Id { get; set; }

        public string Text { get; set; }
        public string BodyHtml { get; set; }
        public IList<long> MentionedUserIds { get; set; }
        public bool Default { get; set; }
        public long EntityId { get; set; }
        public long UserId { get; set; }
        /// <summary>
        /// Nullable here, unlike CreatedDate on NoteDto.
        /// </summary>
        public DateTime? CreateDate { get; set; }
        public BusinessObjectType EntityType { get; set; }

        public NoteReferenceType NoteReferenceType { get; set; }
    }
}
