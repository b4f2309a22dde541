using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// What kind of text an order note carries; read by the order note quick edit dialog, which
    /// marks a passed-in text as Notes. None is 0 so an unset note has no kind.
    /// </summary>
    public enum DescriptionType
    {
        [Description("")]
        None = 0,
        [Description("Notes")]
        Notes = 1
    }
}
