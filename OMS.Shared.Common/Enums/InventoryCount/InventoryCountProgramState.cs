using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    /// <summary>
    /// How the service behaves for one count program.
    /// 
    /// Kept apart from InventoryCountRunStatus: "is it enabled" is configuration,
    /// "what was the outcome of the last poll" is a fact about one run.
    /// </summary>
    public enum InventoryCountProgramState
    {
        /// <summary>
        /// Zero means Off, so a program whose state was never set does not run.
        /// </summary>
        [Name("Off")]
        [Description("Off")]
        None = 0,

        [Name("Enabled")]
        [Description("Enabled")]
        Enabled = 1,

        /// <summary>
        /// Paused is its own value apart from Off, so a paused program keeps its configuration.
        /// </summary>
        [Name("Paused")]
        [Description("Paused")]
        Paused = 2,

        [Description("Disabled")]
        Disabled = 3,
        [Description("Running")]
        Running = 5,
    }
}
