namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    /// <summary>
    /// The saved payment handed back by the pay-on-account dialog: its id, number and total.
    /// </summary>
    public class PaymentPanelModelFullDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public decimal Total { get; set; }
    }
}
