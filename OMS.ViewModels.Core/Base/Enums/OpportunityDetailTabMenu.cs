/*
 * Requests is 0, RelatedDocuments 1, and General is explicitly 2.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum OpportunityDetailTabMenu
    {
        Requests,
        RelatedDocuments,
        General = 2,
    }
}
