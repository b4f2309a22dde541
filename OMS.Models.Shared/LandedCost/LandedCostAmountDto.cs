/*
 * Landed cost amount for one target entity and its type; Id may be null.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.LandedCost;

public class LandedCostAmountDto
{
    public long? Id { get; set; }

    public long AddedToEntityId { get; set; }

    public BusinessObjectType AddedToEntityType { get; set; }

    public decimal Amount { get; set; }
}
