/*
 * One detail entry under a scan log row: date, name, quantity and user, printable as one line.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Inventory;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Reports;

public class InventoryItemScanLogReportListItemDetailsDto : NameDto

{
    public DateTime Date { get; set; }

    public decimal Qty { get; set; }

    public string? User { get; set; }

    public override string ToString()
    {
        // The slash in MM/dd/yyyy is the current culture's date separator, and the quantity is
        // formatted with RoundConstants.QtyShortDisplaySymbolMask.
        return $"{Date.ToString("MM/dd/yyyy")} {Name} {Qty.ToString(RoundConstants.QtyShortDisplaySymbolMask)} {User}";
    }

}
