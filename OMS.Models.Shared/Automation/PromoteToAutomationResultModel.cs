using System;

namespace OMS.Models.Shared.Automation
{
    /// <summary>
    /// Response of promoting a rule to an automation.
    /// </summary>
    public class PromoteToAutomationResultModel
    {
        /// <summary>
        /// Starts true; a failure must set it false and fill Message.
        /// </summary>
        public bool Success { get; set; } = true;

        /// <summary>
        /// Human-readable outcome for the client.
        /// </summary>
        public string Message { get; set; }

        public Guid? RuleId { get; set; }
    }
}
