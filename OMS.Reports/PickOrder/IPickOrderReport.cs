/*
 * Declares eleven read-write boolean settings that any implementing pick order report must expose.
 */
namespace OMS.Reports.PickOrder;

public interface IPickOrderReport
{
    /// <summary>
    /// Cases and pallets each get a separate Use flag and a separate Hide flag.
    /// </summary>
    public bool UseCases { get; set; }
    public bool UsePallets { get; set; }
    public bool DoNotHideEmptyColumns { get; set; }
    public bool ShowOrderQty { get; set; }
    public bool ShowUom { get; set; }
    public bool ShowAvailableQty { get; set; }
    public bool HideBoxes { get; set; }
    public bool HidePallets { get; set; }
    public bool HideRep { get; set; }
    public bool ShowCustomerPoNumber { get; set; }
    public bool ShowDefaultPickLocation { get; set; }
}
