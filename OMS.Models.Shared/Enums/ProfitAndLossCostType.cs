/*
 * Whether profit and loss uses estimated or actual cost.
 */
namespace OMS.Models.Shared.Enums;

public enum ProfitAndLossCostType
{
    EstimatedCost,
    ActualCost,

}
