namespace OMS.ViewModels.PickOrder.DetailPanels
{
    /// <summary>
    /// Handed back by an edit screen whose saves the open quick-view panels must reload; Sender is the
    /// screen that saved.
    /// </summary>
    public class OpenPanelsCacheRefreshParam
    {
        public object Sender { get; set; }
    }
}
