namespace OMS.ViewModels.Core.Base.Enums
{
    public enum CrmTabMenu
    {
        BrandsOverview,
        LeadsCenter,

        // Read by the code, not declared in the first commit: values continue after the highest.
        Brands = BrandsOverview,
    }
}
