/*
 * Three info box levels; Info is member zero, hence the default.
 */
namespace OMS.View.Core.Enums
{
    public enum InfoBoxType
    {
        Info,
        Warning,
        Error
    }
}
