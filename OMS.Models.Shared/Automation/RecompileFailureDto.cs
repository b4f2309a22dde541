/*
 * One rule that failed to recompile, with the failure reason.
 */
using System;

namespace OMS.Models.Shared.Automation
{
    public class RecompileFailureDto
    {
        public Guid RuleId { get; set; }

        public string Reason { get; set; }
    }
}
