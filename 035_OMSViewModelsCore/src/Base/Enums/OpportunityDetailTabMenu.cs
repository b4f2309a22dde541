namespace OMS.ViewModels.Core.Base.Enums
{
    public enum OpportunityDetailTabMenu
    {
        Requests,
        RelatedDocuments,
        // Read by the code, not declared in the first commit: values continue after the highest.
        General = 2,
    }
}
