namespace OMS.ViewModels.AssemblyOrder.Edit;

/// <summary>
/// The rate, cost and costed quantity a line passes to the line it references.
/// </summary>
public class SetRateViewModel
{
    public decimal? Rate { get; set; }

    public decimal? Cost { get; set; }

    public decimal? CostedQty { get; set; }
}
