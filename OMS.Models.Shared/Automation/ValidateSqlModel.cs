using System;

namespace OMS.Models.Shared.Automation
{
    /// <summary>
    /// Validation request; Sql is used when RuleId is null.
    /// </summary>
    public class ValidateSqlModel
    {
        /// <summary>
        /// The saved rule whose SQL is the validation target. Null when validating unsaved text.
        /// </summary>
        public Guid? RuleId { get; set; }

        /// <summary>
        /// Unsaved SQL text to validate instead of the rule's stored SQL.
        /// </summary>
        public string Sql { get; set; }
    }
}
