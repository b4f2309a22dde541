/*
 * Carries the warehouse and rotation basis that together fix which rows are read and how they
 * rotate.
 */
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

// Caller-resolved contract for ICycleCountRepository.GetRawCandidatesAsync.
public class CycleCountRawCandidateQuery
{
    public long WarehouseId { get; set; }
    public CycleCountRotationBasis RotationBasis { get; set; }
}
