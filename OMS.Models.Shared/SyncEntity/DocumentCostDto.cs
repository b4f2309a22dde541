/*
 * Cost summary for one numbered document: order date plus a separate day value, nullable totals
 * for COGS, landed cost, labor and link expense, a document count and flags.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SyncEntity;

public class DocumentCostDto : BaseDto
{
    public string Number { get; set; }

    public DateTime OrderDate { get; set; }
    
    /// <summary>
    /// Stored apart from OrderDate and not derived from it here, so callers fill both.
    /// </summary>
    public DateTime OrderDateDay { get; set; }

    public decimal? TotalCogs { get; set; }
    public decimal? TotalLandedCost { get; set; }
    public decimal? AssetLandedCost { get; set; }
    public decimal? TotalLabor { get; set; }
    public decimal? TotalLinkExpense { get; set; }

    public int? DocumentCount { get; set; }
    
    public bool SkipSync { get; set; }
    
    public bool NotTrackableInventoryOrder { get; set; }
    
    public int? TotalCogsDirection { get; set; }
}
