using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Implicit values: None 0, OnHold 1, Ovveriden 2. None's empty description shows as blank.
    /// </summary>
    public enum HoldOnStatus
    {
        [Description("")]
        None, 
        [Description("On Hold")]
        OnHold,
        [Description("Ovveriden")]
        Ovveriden,
    }
}
