namespace OMS.Models.Shared.PickOrder;

/// <summary>
/// Sets the QC required flag on several pick orders at once.
/// </summary>
public class UpdateQcRequiredModel
{
    public IList<long> PickOrderIds { get; set; }

    public bool IsQcRequired { get; set; }
}
