namespace OMS.ViewModels.Core.Managers
{
    /// <summary>
    /// The forms whose form builder settings can be asked for. Read by the purchase order editor,
    /// not declared in the first commit.
    /// </summary>
    public enum FormBuilderSettingsType
    {
        PurchaseOrder
    }
}
