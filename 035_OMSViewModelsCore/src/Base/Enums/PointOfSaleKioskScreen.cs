namespace OMS.ViewModels.Core.Base.Enums
{
    public enum PointOfSaleKioskScreen
    {
        None,
        ItemClasses,
        Categories,
        Items,

        Cart = 4,
        Category = 5,
        EmptyListNotification = 6,
        ItemClass = 7,
    }
}
