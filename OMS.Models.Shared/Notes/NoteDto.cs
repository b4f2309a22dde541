/*
 * Note read model on NameDto that holds plain text and an HTML body. EntityId is JsonIgnore, so
 * Newtonsoft JSON skips it in both directions.
 */
using System;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Notes
{
    /// <summary>
    /// DTO object for <see cref="Note"/> entity.
    /// </summary>
    public class NoteDto : NameDto
    {
        public string Text { get; set; }
        public string BodyHtml { get; set; }
        public bool Default { get; set; }
        [JsonIgnore]
        public long EntityId { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime CreatedDate { get; set; }
    }
}
