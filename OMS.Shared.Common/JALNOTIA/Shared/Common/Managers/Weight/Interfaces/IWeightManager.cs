/*
 * Declares converting a weight in pounds to and from whole pounds plus ounces at 16 ounces per
 * pound, and normalising such a pair.
 */
namespace OMS.Shared.Common.Managers.Weight.Interfaces
{
    public interface IWeightManager
    {
        void WeightToPoundsOunces(decimal? weight, out decimal? weightLb, out decimal? weightOz);

        decimal? WeightPoundsOuncesToTotalWeight(ref decimal? weightLb, ref decimal? weightOz);

        void RecalculateWeight(ref decimal? weightLb, ref decimal? weightOz, bool includeOzInCalculation = true);
    }
}
