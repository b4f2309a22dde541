namespace OMS.ViewModels.Core.Managers
{
    /// <summary>
    /// The forms whose form builder settings can be asked for.
    /// </summary>
    public enum FormBuilderSettingsType
    {
        PurchaseOrder
    }
}
