using OMS.Shared.Common.Enums;
using System;

namespace OMS.Shared.Common.Helpers
{
    public static class CustomerPriceHelper
    {
        /// <summary>
        /// Rounds a price up to the chosen cents ending; returns the price unchanged when rounding
        /// is off, no option is set or the price is null.
        /// </summary>
        public static decimal? RoundupPrice(bool roundup, RoundupOption? roundupOption, decimal? price)
        {
            // Modulo by 1 keeps only the cents part, e.g. 12.37 % 1 = 0.37.
            decimal centsCnt = 1;

            if (!roundup || roundupOption == null || price == null) return price;

            switch (roundupOption)
            {
                case RoundupOption.Cents0:
                    return Math.Ceiling(price.Value);

                case RoundupOption.Cents9:
                    // round with x.?9 case
                    var reminder = price % centsCnt % 0.1M;
                    return price - reminder + 0.09M;

                case RoundupOption.Cents49:
                    var mod = price % centsCnt;
                    // Exactly .49 is kept; below it goes to .49 of the same unit, above it to .49
                    // of the next unit, e.g. 3.60 becomes 4.49.
                    if (mod == 0.49M)
                    {
                        return price;
                    }
                    else if (mod < 0.49M)
                    {
                        return Math.Floor(price.Value) + 0.49M;
                    }
                    else
                    {
                        return Math.Ceiling(price.Value) + 0.49M;
                    }

                case RoundupOption.Cents99:
                    // Always .99 of the current unit, so a whole price such as 5.00 becomes 5.99.
                    return Math.Floor(price.Value) + 0.99M;

                case RoundupOption.Cents25:
                    // Moves up to the next quarter; exact quarters and whole prices fall through
                    // and are returned unchanged, e.g. 2.30 becomes 2.50.
                    var mod75 = price % centsCnt;
                    if (mod75 > 0 && mod75 < 0.25M)
                    {
                        return Math.Floor(price.Value) + 0.25M;
                    }
                    else if (mod75 > 0.25M && mod75 < 0.5M)
                    {
                        return Math.Floor(price.Value) + 0.5M;
                    }
                    else if (mod75 > 0.5M && mod75 < 0.75M)
                    {
                        return Math.Floor(price.Value) + 0.75M;
                    }
                    else if (mod75 > 0.75M)
                    {
                        return Math.Ceiling(price.Value);
                    }
                    else return price;

                case RoundupOption.Cents50:
                    // Exact .50 and whole prices are kept; 2.10 becomes 2.50 and 2.60 becomes
                    // 3.00.
                    var mod50 = price % centsCnt;
                    if (mod50 > 0 && mod50 < 0.50M)
                    {
                        return Math.Floor(price.Value) + 0.5M;
                    }
                    else if (mod50 > 0.5M)
                    {
                        return Math.Ceiling(price.Value);
                    }
                    else return price;

                case RoundupOption.Cents10:
                    // Rounds the cents up to the next tenth, e.g. 4.31 becomes 4.40; a whole price
                    // stays whole.
                    return Math.Floor(price.Value) + Math.Ceiling((price.Value % 1) * 10) / 10;

                default:
                    return price;
            }
        }

        /// <summary>
        /// Function to calculate Markup or Margin or other. 
        /// Input of the function is Rate, Cost, Markup or Margin Value
        /// </summary>
        /// <param name="rate">Rate value</param>
        /// <param name="itemCost">Cost value</param>
        /// <param name="disableRounding">Disable automatic rounding </param>
        public static decimal CalculateMarkup(decimal? rate, decimal? itemCost, bool disableRounding = false)
        {
            // Equal rate and cost give 0 directly; a zero on either side also yields 0 instead of
            // dividing by zero.
            if (rate == null || itemCost == null || rate == itemCost) return 0;
            // Markup as a percent of cost, e.g. rate 12.5 and cost 10 give 25.
            var formula = rate.Value != 0 && itemCost.Value != 0
                ? (rate.Value / itemCost.Value - 1) * 100
                : 0;
            return disableRounding ? formula : RoundHelper.RoundRate(formula);
        }

        /// <summary>
        /// function to calculate margin 
        /// Input of the function is Rate, Cost
        /// </summary>
        /// <param name="rate">Rate value</param>
        /// <param name="cost">Cost value</param>
        /// <param name="disableRounding">Disable automatic rounding </param>
        public static decimal CalculateMargin(this decimal? rate, decimal? cost, bool disableRounding = false)
        {
            if (rate == null || cost == null || rate == cost) return 0;
            // Margin as a percent of rate, e.g. rate 12.5 and cost 10 give 20; it is rounded
            // below unless disableRounding is set.
            var formula = rate.Value != 0 && cost.Value != 0
                ? (rate.Value - cost.Value) / rate.Value * 100
                : 0;
            return disableRounding ? formula : RoundHelper.RoundRate(formula);
        }

        /// <summary>
        /// function to calculate By Margin
        /// Input of the function is Cost, Margin (value)
        /// </summary>
        /// <param name="cost">Cost value</param>
        /// <param name="margin">Margin value</param>
        /// <param name="disableRounding">Disable automatic rounding </param>
        public static decimal CalculateRateByMargin(this decimal? cost, decimal? margin, bool disableRounding = false)
        {
            if (cost == null || margin == null || cost == default(decimal)) return 0;
            if (margin == 0) return cost.Value;
            // Inverse of margin: cost / (100 - margin) * 100, e.g. cost 10 at 20 percent gives
            // 12.5; rounded unless disableRounding is set.
            if (margin < 100)
            {
                var rateByMargin = cost.Value / ((decimal)1000 / 10 - margin.Value) * 1000 / 10;
                return disableRounding ? rateByMargin : RoundHelper.RoundRate(rateByMargin);
            }

            // A margin of 100 or more would divide by zero or go negative, so cost / 0.001 (cost
            // times 1000) is returned instead.
            var result = cost.Value / (decimal).001;

            return disableRounding ? result : RoundHelper.RoundRate(result);
        }

        /// <summary>
        /// function to calculate By Markup
        /// Input of the function is Cost, Markup value
        /// </summary>
        /// <param name="cost">Cost value</param>
        /// <param name="markup">Markup value</param>
        /// <param name="disableRounding">Disable automatic rounding </param>
        public static decimal CalculateRateByMarkup(this decimal? cost, decimal? markup, bool disableRounding = false)
        {
            if (cost == null || markup == null || cost == default(decimal)) return 0;
            if (markup == default(decimal)) return cost.Value;
            // Cost 10 at markup 25 gives 10 * 1.25 = 12.5.
            var result = cost.Value * (1 + markup.Value / (decimal)100);

            return disableRounding ? result : RoundHelper.RoundRate(result);
        }

        /// <summary>
        /// Function to calculate rate (Markup/Margin)
        /// Input of the function is Cost, Percent value (Markup or Margin) and isMarkupMode
        /// </summary>
        /// <param name="cost">Cost value</param>
        /// <param name="percent">Markup or Margin value</param>
        /// <param name="isMarkupMode">if  this flag is true -function calculate Markup Rate else -Margin Rate </param>
        /// <param name="disableRounding">Disable automatic rounding </param>
        public static decimal CalculateRate(decimal? cost, decimal? percent, bool isMarkupMode = true, bool disableRounding = false)
        {
            if (cost == null || percent == null || cost == default(decimal)) return 0;
            // Zero percent means the rate equals the cost in both modes.
            if (percent == default(decimal)) return cost.Value;

            return isMarkupMode ? CalculateRateByMarkup(cost, percent, disableRounding) : CalculateRateByMargin(cost, percent, disableRounding);
        }

        /// <summary>
        /// Function to calculate Markup or Margin or other. 
        /// Input of the function is Rate, Cost, isMarkupMode flags
        /// </summary>
        /// <param name="rate">Rate value</param>
        /// <param name="cost">Cost value</param>
        /// <param name="isMarkupMode">if  this flag is true -function calculate Markup Rate else -Margin Rate </param>
        /// <param name="disableRounding">Disable automatic rounding </param>
        public static decimal CalculatePercentByRate(decimal? rate, decimal? cost, bool isMarkupMode = true, bool disableRounding = false)
        {
            // Returns 0 when either value is missing or zero before choosing markup or margin.
            if (cost == null || rate == null || cost == default(decimal) || rate == default(decimal)) return 0;

            return isMarkupMode ? CalculateMarkup(rate, cost, disableRounding) : CalculateMargin(rate, cost, disableRounding);
        }
    }
}
