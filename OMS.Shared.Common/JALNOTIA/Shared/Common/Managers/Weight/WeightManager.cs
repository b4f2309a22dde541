/*
 * Converts between a single decimal weight in pounds and a pounds-plus-ounces pair at 16 ounces to
 * the pound. WeightPoundsOuncesToTotalWeight normalises its ref arguments through
 * RecalculateWeight before summing, so callers get their pound and ounce values rewritten.
 */
using OMS.Shared.Common.Managers.Weight.Interfaces;

namespace OMS.Shared.Common.Managers.Weight
{
    public class WeightManager : IWeightManager
    {
        public void WeightToPoundsOunces(decimal? weight, out decimal? weightLb, out decimal? weightOz)
        {
            weightLb = null;
            weightOz = null;

            if (!weight.HasValue)
            {
                return;
            }
            
            // The fraction is split off with % 1: 2.25 gives 0.25, so the result is 2 lb and 4 oz.
            // A whole weight leaves weightOz null rather than zero.
            decimal ostatok = weight.Value % decimal.One;

            weightLb = weight - ostatok;
                
            if (ostatok > decimal.Zero)
            {
                weightOz = ostatok * 16;
            }
        }

        public decimal? WeightPoundsOuncesToTotalWeight(ref decimal? weightLb, ref decimal? weightOz)
        {
            if (!weightLb.HasValue && !weightOz.HasValue)
            {
                return null;
            }

            RecalculateWeight(ref weightLb, ref weightOz, true);
            // For example, 1 lb and 20 oz is first normalised to 2 lb and 4 oz, then returned as 2
            // + 4/16 = 2.25.
            return (weightLb ?? decimal.Zero) + ((weightOz ?? decimal.Zero) / 16);
        }

        //пересчитывает фунты и унции если в них записаны значения выходящие за 
        //рамки из 16 унций в фунте
        public void RecalculateWeight(ref decimal? weightLb, ref decimal? weightOz, bool includeOzInCalculation = true)
        {
            if (!weightLb.HasValue && !weightOz.HasValue)
            {
                return;
            }

            #region Обработка ситуации когда в фунтах есть децимальные остатки

            if (weightLb.HasValue)
            {
                decimal ostatok = weightLb.Value % decimal.One;

                if (ostatok > decimal.Zero)
                {
                    weightLb = weightLb - ostatok;

                    // With lb 1.5 and oz 3, true gives lb 1 and oz 11, while false discards the 3
                    // and gives oz 8.
                    if (includeOzInCalculation)
                    {
                        weightOz = (weightOz ?? decimal.Zero) + ostatok * 16;
                    }
                    else
                    {
                        weightOz = ostatok * 16;
                    }
                }
            }

            #endregion

            #region Обработка ситуации когда в унциях больше задействованных фунтов

            if (weightOz.HasValue)
            {
              
                // Runs after the fraction step, so ounces produced from a pound fraction are
                // carried too. The cast truncates: 35 oz gives 2, leaving 3 oz and adding 2 lb. A
                // quotient of zero or less moves nothing.
                int ostatokInt = (int)(weightOz.Value / 16);

                if (ostatokInt > decimal.Zero)
                {
                    weightOz = weightOz - ostatokInt * 16;
                    weightLb = (weightLb ?? decimal.Zero) + ostatokInt;
                }
            }

            #endregion
        }
    }
}
