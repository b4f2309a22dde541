namespace OMS.ViewModels.Core.Base.Enums
{
    public enum PointOfSaleKioskScreen
    {
        None,
        ItemClasses,
        Categories,
        Items,

        // Read by the code, not declared in the first commit: values continue after the highest.
        Cart = 4,
        Category = 5,
        EmptyListNotification = 6,
        ItemClass = 7,
    }
}
