/*
 * Contract for splitting a single weight into pounds and ounces and joining them back. The ref
 * parameters allow implementations to rewrite the pound and ounce values in place.
 */
namespace OMS.Shared.Common.Managers.Weight.Interfaces;

public interface IWeightManager
{
    void WeightToPoundsOunces(decimal? weight, out decimal? weightLb, out decimal? weightOz);

    decimal? WeightPoundsOuncesToTotalWeight(ref decimal? weightLb, ref decimal? weightOz);

    void RecalculateWeight(ref decimal? weightLb, ref decimal? weightOz, bool includeOzInCalculation = true);
}
