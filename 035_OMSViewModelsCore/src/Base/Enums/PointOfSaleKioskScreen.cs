namespace OMS.ViewModels.Core.Base.Enums
{
    public enum PointOfSaleKioskScreen
    {
        None,
        ItemClasses,
        Categories,
        Items,
    }
}
