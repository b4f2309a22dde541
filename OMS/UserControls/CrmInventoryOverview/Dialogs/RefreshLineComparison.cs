/*
 * Plain data holder that pairs, for one line and item, a saved value with a current value for
 * cost, landed cost, MSRP, rate, price and offered quantity.
 */
namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    public class RefreshLineComparison
    {
        public long LineId { get; set; }

        public long ItemId { get; set; }

        public string ItemName { get; set; }

        /// <summary>
        /// All values are nullable decimals, so a missing value stays distinct from zero.
        /// </summary>
        public decimal? SavedCost { get; set; }

        public decimal? CurrentCost { get; set; }

        public decimal? SavedLandedCost { get; set; }

        public decimal? CurrentLandedCost { get; set; }

        public decimal? SavedMSRP { get; set; }

        public decimal? CurrentMSRP { get; set; }

        public decimal? SavedRate { get; set; }

        public decimal? CurrentRate { get; set; }

        public decimal? SavedPrice { get; set; }

        public decimal? CurrentPrice { get; set; }

        public decimal? SavedOfferedQuantity { get; set; }

        public decimal? CurrentOfferedQuantity { get; set; }
    }
}
