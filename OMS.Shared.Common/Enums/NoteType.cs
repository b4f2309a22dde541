using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Where an order note stands; read by the order note quick edit dialog, which makes a
    /// passed-in text an ending note. None is 0 so an unset note has no place.
    /// </summary>
    public enum NoteType
    {
        [Description("")]
        None = 0,
        [Description("Ending")]
        Ending = 1
    }
}
