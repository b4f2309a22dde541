/*
 * Lists the requests a carry-forward outbox work item can make, each explicitly numbered 0 to 2
 * with a Name and a longer Description.
 */
namespace OMS.Shared.Common.Enums
{
    using System.ComponentModel;
    using OMS.Shared.Common.Attributes;

    /// <summary>
    /// What a carry-forward outbox work item asks to be done.
    /// </summary>
    public enum CarryForwardOutboxWorkKind
    {
        /// <summary>
        /// Propagate is 0, the enum's default value.
        /// </summary>
        [Name("Propagate")]
        [Description("A new document must inherit its upstream tags")]
        Propagate = 0,
        [Name("Release Source")]
        [Description("A deleted upstream document must release the tags it applied")]
        ReleaseSource = 1,
        [Name("Sweep Deleted Sources")]
        [Description("Finds claims whose upstream document is gone")]
        SweepDeletedSources = 2
    }
}
