/*
 * Division helpers for profit-and-loss figures that return 0 instead of throwing when the divisor
 * is zero.
 */
namespace OMS.Shared.Common.Helpers
{
    public static class BillProfitAndLossMathHelper
    {
        public static decimal PerPiece(decimal amount, decimal qty)
        {
            if (qty == 0)
            {
                return 0;
            }

            return amount / qty;
        }

        public static decimal Percent(decimal amount, decimal total)
        {
            if (total == 0)
            {
                return 0;
            }

            return amount / total * 100;
        }

        public static decimal? SoldThroughPercent(decimal soldQty, decimal netAvailableQty)
        { 
            return PercentOfNetAvailable(soldQty, netAvailableQty); 
        }

        /// <summary>
        /// There are three outcomes: a positive available quantity gives a percent (25 of 200 gives
        /// 12.5), zero available with zero qty gives 0, and anything else gives null, such as 5
        /// against 0 or any negative available quantity.
        /// </summary>
        public static decimal? PercentOfNetAvailable(decimal qty, decimal netAvailableQty)
        {
            if (netAvailableQty > 0)
            {
                return Percent(qty, netAvailableQty);
            }
            else if (netAvailableQty == 0 && qty == 0)
            {
                return 0;
            }
            else
            {
                return null;
            }
        }
    }
}
