/*
 * Per-row values a subtotal helper works with: two flags, a settable subtotal amount and a total.
 */
namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface ICalculateSubtotalBase
    {
        bool IsSubtotal { get; }
        bool SkipSubTotal { get; }
        decimal? SubtotalAmount { get; set; }
        decimal? TotalAmount { get; }
    }
}
