/*
 * Selects cost processing by a date range or by a collection.
 */
namespace OMS.Models.Shared.Enums;

public enum DocumentCostProcessingMode
{
    DateRange,
    Collection
}
