using System;

namespace OMS.Models.Shared.Automation
{
    /// <summary>
    /// Preview request; Sql is used when RuleId is null.
    /// </summary>
    public class PreviewSqlModel
    {
        /// <summary>
        /// The saved rule whose SQL is the preview target. Null when previewing unsaved text.
        /// </summary>
        public Guid? RuleId { get; set; }

        /// <summary>
        /// Unsaved SQL text to preview instead of the rule's stored SQL.
        /// </summary>
        public string Sql { get; set; }

        /// <summary>
        /// Sent as a plain int, unlike the enum on the rule DTO.
        /// </summary>
        public int ReadMode { get; set; }

        public int? MaxRows { get; set; }

        public int? TimeoutSeconds { get; set; }
    }
}
