namespace OMS.ViewModels.SaleOrder.Managers.Models
{
    /// <summary>
    /// Outcome of preparing a split by availability: whether the order was saved first, and the
    /// new order for the lines that cannot be filled, kept as JSON until it is opened.
    /// </summary>
    public class SplitSaleOrderByAvailabilityResult
    {
        public bool IsQuickSaveSuccessful { get; set; }

        public string SplitOrderDraftJson { get; set; }
    }
}
