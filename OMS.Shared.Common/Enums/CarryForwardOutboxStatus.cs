namespace OMS.Shared.Common.Enums
{
    using System.ComponentModel;
    using OMS.Shared.Common.Attributes;

    /// <summary>
    /// Lifecycle of a carry-forward outbox work item. <see cref="Processed"/> and <see cref="Poisoned"/> are terminal.
    /// </summary>
    public enum CarryForwardOutboxStatus
    {
        [Name("Pending")]
        [Description("Pending")]
        Pending = 0,
        [Name("Processed")]
        [Description("Processed")]
        Processed = 1,
        [Name("Poisoned")]
        [Description("Poisoned")]
        Poisoned = 2
    }
}
