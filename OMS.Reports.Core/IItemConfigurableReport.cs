/*
 * Lets a report expose a settable flag for hiding item names.
 */
namespace OMS.Reports.Core
{
    public interface IItemConfigurableReport
    {
        bool HideItemName { get; set; }   
    }
}
