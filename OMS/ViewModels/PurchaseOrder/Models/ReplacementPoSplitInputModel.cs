/*
 * Plain data holders: one carries a replacement order number, the other two boolean result flags.
 */
namespace OMS.ViewModels.PurchaseOrder.Models
{
    public class ReplacementPoSplitInputModel
    {
        public string ReplacementOrderNumber { get; set; }
    }

    public class ReplacementPoSplitResultModel
    {
        public bool Proceed { get; set; }
        public bool Combine { get; set; }
    }
}
