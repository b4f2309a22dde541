/*
 * Per-pass action dispatch tally: attempted, executed, skipped and failed counts, truncation and
 * disabled flags, and a notes list that starts empty.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Automation
{
    public class ActionDispatchSummary
    {
        public int Attempted { get; set; }

        public int Executed { get; set; }

        public int Skipped { get; set; }

        public int Failed { get; set; }

        public bool Truncated { get; set; }

        public bool DispatchDisabled { get; set; }

        public IList<string> Notes { get; set; } = new List<string>();
    }
}
