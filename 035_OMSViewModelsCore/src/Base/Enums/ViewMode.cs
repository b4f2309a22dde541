namespace OMS.ViewModels.Core.Base.Enums
{
    /// <summary>
    /// How an edit view is hosted: standalone, inside an order edit, or in a detailed panel.
    /// </summary>
    public enum ViewMode
    {
        Default,
        InnerOrderEdit,
        DetailedPanel,
        Page
    }
}
